/*
 * Builds the contents of a help dialog as a list of sections, each with a header, body text and a
 * labeled link, and shows them in a Telerik RadWindow that hosts a GuideHelpControl bound to this
 * view model. The constructor creates the window, stores the page type, wires the OK command and
 * fills GuideSections, so ShowDialog can be called right after construction. ShowDialog fills in
 * the window's owner, header and content and opens it modally. The OK command closes that same
 * window. A separate method loads an RTF file, chosen by page type, into a FlowDocument exposed as
 * Document.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Models;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class GuideHelpViewModel : DialogViewModelBase
    {
        /// <summary>
        /// One window per view model instance; ShowDialog opens it and OnOKCommand closes it, so
        /// both must act on this same object.
        /// </summary>
        private RadWindow dialog;
        public GuideHelpViewModel(PageType pageType)
        {
            dialog = new RadWindow()
            {
                ResizeMode = ResizeMode.NoResize
            };

            this.pageType = pageType;
            OKCommand = new RelayCommand(OnOKCommand);
            LoadContents();
        }

        private PageType pageType;

        public ICommand OKCommand { get; set; }

        private List<GuideSection> m_guideSections;

        private FlowDocument document;

        /// <summary>
        /// The setter raises no PropertyChanged, so a binding only sees whatever value is present
        /// when it reads the property.
        /// </summary>
        public FlowDocument Document
        {
            get { return document; }
            set
            {
                document = value;
            }
        }

        public List<GuideSection> GuideSections
        {
            get
            {
                return m_guideSections;
            }
            set
            {
                // MvvmLight's Set stores the list and raises PropertyChanged for GuideSections
                // only when the new value differs from the stored one.
                Set(() => GuideSections, ref m_guideSections, value);
            }
        }

        public override void ShowDialog()
        {
            // Setting the owner is what gives CenterOwner a window to center over.
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.Header = Properties.Resources.Guide;
            var content = new GuideHelpControl();
            // With this view model as DataContext, the control can bind to GuideSections and
            // OKCommand.
            content.DataContext = this;
            dialog.Content = content;
            dialog.ShowDialog();
        }

        private void LoadContents()
        {
            List<GuideSection> guideSections = new List<GuideSection>();
            // Sections with an empty Content show only a header and a link; this section and the
            // last two all use Properties.Resources.Link as their URL.
            GuideSection section = new GuideSection() { Header = Properties.Resources.WatchVideo, Content = "", HotText = Properties.Resources.WatchVideo, URL = Properties.Resources.Link };
            guideSections.Add(section);

            section = new GuideSection()
            {
                Header = Properties.Resources.Guide_page,
                Content = Properties.Resources.Guide_Content,
                HotText = Properties.Resources.Guide_Address,
                URL = Properties.Resources.Guide_Address_Link
            };
            guideSections.Add(section);

            section = new GuideSection() { Header = Properties.Resources.BribeTroSite, Content = "", HotText = Properties.Resources.BribeTroSite_HotText, URL = Properties.Resources.Link };
            guideSections.Add(section);

            section = new GuideSection()
            {
                Header = Properties.Resources.BribeTroYoutuber,
                Content = "",
                HotText = Properties.Resources.BribeTroYoutuber_HotText,
                URL = Properties.Resources.Link
            };
            guideSections.Add(section);

            // The property is assigned once, after all four sections are added, so bound views get
            // one change notification for the full list.
            GuideSections = guideSections;
        }

        private void OnOKCommand()
        {
            dialog.Close();
        }

        /// <summary>
        /// If GetDocumentPath returns null, Document is set to a new empty FlowDocument; otherwise
        /// the file is read as RTF into the document's whole range and the page width is set to
        /// 1000.
        /// </summary>
        private void LoadDocument()
        {
            FlowDocument document = new FlowDocument();
            string path = GetDocumentPath();
            if (path != null)
            {
                FileStream reader = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
                textRange.Load(reader, DataFormats.Rtf);
                document.PageWidth = 1000;
            }

            Document = document;
        }

        /// <summary>
        /// Maps Home, Import and Export to their resource paths; any other PageType returns null,
        /// which LoadDocument treats as no file.
        /// </summary>
        private string GetDocumentPath()
        {
            if (pageType == PageType.Home)
                return Properties.Resources.HomePagePath;
            else if (pageType == PageType.Import)
                return Properties.Resources.ImportPagePath;
            else if (pageType == PageType.Export)
                return Properties.Resources.ExportPagePath;
            return null;
        }
    }
}
