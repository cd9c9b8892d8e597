/*
 * Builds a fixed list of guide sections and shows them in a modal Telerik RadWindow owned by the
 * application's main window. The constructor stores the page type, creates the OK command and
 * fills the section list, so the list is ready before any view binds to it. ShowDialog creates a
 * new GuideHelpControl, sets this view model as its data context and opens the shared window; the
 * OK command closes that same window. A separate helper can load an RTF file, chosen by page type,
 * into a FlowDocument.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;

using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class GuideHelpViewModel : DialogViewModelBase
    {
        /// <summary>
        /// One window instance belongs to the view model, so OnOKCommand closes whichever window
        /// ShowDialog opened; resizing is turned off at creation.
        /// </summary>
        private RadWindow dialog = new RadWindow() { ResizeMode = System.Windows.ResizeMode.NoResize };

        /// <summary>
        /// Only GetDocumentPath reads this value, to choose which RTF file to load.
        /// </summary>
        private PageType pageType;

        private List<GuideSection> m_guideSections;

        public GuideHelpViewModel(PageType pageType)
        {
            this.pageType = pageType;

            this.OKCommand = new RelayCommand(OnOKCommand);  

            this.LoadContents();
        }

        /// <summary>
        /// Gets and sets the OK command.
        /// </summary>
        public ICommand OKCommand
        {
            get;
            set;
        }

        public FlowDocument Document
        {
            get;
            set;
        }

        public List<GuideSection> GuideSections
        {
            get { return this.m_guideSections; }
            // MvvmLight's Set stores the value and raises PropertyChanged only when the new list
            // differs from the current one.
            set { Set(() => GuideSections, ref m_guideSections, value); }
        }

        public override void ShowDialog()
        {
            // The owner must be set so that CenterOwner has a window to center on.
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.Header = Resources.Guide;
            
            // Each call builds a fresh view; binding it to this instance gives it GuideSections
            // and OKCommand.
            GuideHelpControl view = new GuideHelpControl(); 
            view.DataContext = this;
            dialog.Content = view;
            // Blocks until the window is closed, normally through OKCommand.
            dialog.ShowDialog();
        }

        private void LoadContents()
        {
            var guides = new List<GuideSection>() {
                new GuideSection(){  Header = "개요" ,  Content ="" ,HotText ="개요", URL ="guide_intro.htm"},
                new GuideSection(){  Header = "Import" ,  Content ="파일에서 트랙잭션 정보를 등록하거나 업데이트 할 수 있습니다.\r\nImport 기능으로 지원전원 장비를 등록하거나 업데이트 할 수 있습니다.",HotText ="Import 메뉴 사용법", URL ="guide_import.htm"},
                new GuideSection(){  Header = "Data" ,  Content ="" ,HotText ="Data 기능 사용법", URL ="guide_intro.htm"},
                new GuideSection(){  Header = "Export" ,  Content ="" ,HotText ="Export 기능 사용법", URL ="guide_intro.htm"}
            };

            GuideSections = guides;
        }

        /// <summary>
        /// Method for OK command.
        /// </summary>
        private void OnOKCommand()
        {
            this.dialog.Close();
        }

        private void LoadDocument()
        { 
            FlowDocument doc = new FlowDocument(); 

            string path =  GetDocumentPath();
                if(path !=null)
                {
                    //using stream to read the rich text document:
                    System.IO.FileStream fileStream = System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                    // The range spans the whole empty document, so Load fills it with the RTF
                    // content of the stream.
                    TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                    range.Load(fileStream, DataFormats.Rtf);
                    // PageWidth is in device-independent units.
                    doc.PageWidth = 1000; 
                }
                // Document is set even when no path was found, which leaves an empty FlowDocument;
                // the auto-property raises no change notification.
                this.Document = doc;
        }

        private string GetDocumentPath()
        {
            // The returned names are relative, so File.Open resolves them against the process's
            // current directory.
            switch (pageType)
            {
                case PageType.Home:

                    return "HomePageGuide.rtf";

                case PageType.Import:

                    return "ImportDocument.rtf";

                case PageType.Export:

                    return "ExportDocument.rtf";
            }

            // Any page type other than Home, Import or Export gets no file.
            return null;
        }

    }
    /// <summary>
    /// Plain data holder for one guide entry; LoadContents is the only place here that creates
    /// instances.
    /// </summary>
    public class GuideSection
    {
        public string Header { get; set; }

        public string Content { get; set; }

        public string HotText { get; set; }

        public string URL { get; set; }
    }
}
