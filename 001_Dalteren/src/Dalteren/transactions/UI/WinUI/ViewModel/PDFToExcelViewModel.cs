/*
 * Lets the user pick a PDF file and an output folder in a modal Telerik window, then converts the
 * file to Excel in the background. Two browse commands fill PdfFilePath and DownloadToPath through
 * the base class's Set. ConvertToExcelCommand passes both values to PDFToExcel.ConvertPDFToExcel.
 * ShowBusy is raised before the background run and lowered when it ends.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class PDFToExcelViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Created once per view model, so each ShowDialog call reuses the same window with fresh
        /// content.
        /// </summary>
        private RadWindow dialog;
        private string m_pdfFilePath;
        private string m_downloadToPath;

        public PDFToExcelViewModel()
        {
            var dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;
            this.dialog = dialog;

            BrowseCommand           = new RelayCommand(OnBrowseCommand);
            ExcelBrowseCommand      = new RelayCommand(OnExcelBrowseCommand);
            ConvertToExcelCommand   = new RelayCommand(OnConvertToExcelCommand);

            // Environment variables in the default folder are expanded here, so a %VAR% in the
            // constant becomes a real path before it is shown.
            DownloadToPath = Environment.ExpandEnvironmentVariables( DefaultPaths.EXPORT_FOLDER_PATH );
        }

        public string PdfFilePath
        {
            get { return m_pdfFilePath; }
            set { Set( () => PdfFilePath, ref m_pdfFilePath, value ); }
        }

        public string DownloadToPath
        {
            get { return m_downloadToPath; }
            set { Set( () => DownloadToPath, ref m_downloadToPath, value ); }
        }

        public ICommand BrowseCommand { get; set; }
        public ICommand ExcelBrowseCommand { get; set; }
        public ICommand ConvertToExcelCommand { get; set; }

        public override void ShowDialog()
        {
            dialog.Header   = Resources.ConvertToExcel;
            dialog.Owner    = Application.Current.MainWindow;
            dialog.Content  = new PDFToExcelControl { DataContext = this };
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void OnBrowseCommand()
        {
            var fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.RestoreDirectory = true;
            fileDialog.ShowReadOnly     = true;
            fileDialog.Multiselect      = false;
            fileDialog.Filter           = "PDF Document(*.pdf)|*.pdf";

            // Cancelling leaves PdfFilePath unchanged; with Multiselect off only the first name is
            // taken.
            if( fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                fileDialog.FileNames.Count() > 0 )
            {
                PdfFilePath = fileDialog.FileNames[0];
            }
        }

        private void OnExcelBrowseCommand()
        {
            var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            // As with the PDF picker, a cancelled folder dialog keeps the earlier or default
            // folder.
            if( folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                DownloadToPath = folderDialog.SelectedPath;
            }
        }

        private void OnConvertToExcelCommand()
        {
            // Set before the task starts so the busy state shows at once; the handler clears it.
            ShowBusy = true;
            RunTaskInBackground( ConvertToExcelHandler );
        }

        private void ConvertToExcelHandler()
        {
            // ShowBusy is cleared even if the conversion throws.
            try
            {
                PDFToExcel.ConvertPDFToExcel( m_pdfFilePath, m_downloadToPath );
            }
            finally
            {
                ShowBusy = false;
            }
        }
    }
}
