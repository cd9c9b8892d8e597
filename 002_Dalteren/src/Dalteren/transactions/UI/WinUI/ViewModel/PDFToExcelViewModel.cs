/*
 * Lets the user pick a PDF file and an output folder in a modal window, then converts the file to
 * Excel. The browse commands fill PdfFilePath and DownloadToPath, which the bound
 * PDFToExcelControl shows. The convert command marks the view busy and runs the conversion on a
 * background task with whatever the two fields hold when that task runs.
 */
namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    #region Using

    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using Dalteren.Common;
    using Dalteren.transactions.UI.WinUI.Controls;
    using Dalteren.transactions.UI.WinUI.Helpers;
    using System;
    using System.Windows.Forms;
    using System.Windows;
    using Properties;
    using Telerik.Windows.Controls;
    #endregion

    #region PDF To Excel View Model
    /// <summary>
    /// PDF to Excel View Model
    /// </summary>
    public class PDFToExcelViewModel : DialogViewModelBase
    {
        /// <summary>
        /// The window is created once in the constructor, so every ShowDialog call reuses it and
        /// only replaces its content.
        /// </summary>
        private RadWindow dialog;
        private string m_pdfFilePath;
        private string m_downloadToPath;
        private ICommand m_browseCommand;
        private ICommand m_excelBrowseCommand;
        private ICommand m_convertToExcelCommand;

        public PDFToExcelViewModel()
        {
            dialog = new RadWindow { ResizeMode = ResizeMode.NoResize };
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            ExcelBrowseCommand = new RelayCommand(OnExcelBrowseCommand);
            ConvertToExcelCommand = new RelayCommand(OnConvertToExcelCommand);
            // The default output folder comes from expanding environment variables in a path
            // string. Choosing a folder through ExcelBrowseCommand replaces it.
            DownloadToPath = Environment.ExpandEnvironmentVariables("");
        }

        public string PdfFilePath
        {
            get { return m_pdfFilePath; }
            set { Set(() => PdfFilePath, ref m_pdfFilePath, value); }
        }

        public string DownloadToPath
        {
            get { return m_downloadToPath; }
            set { Set(() => DownloadToPath, ref m_downloadToPath, value); }
        }

        public ICommand BrowseCommand
        {
            get { return m_browseCommand; }
            set { m_browseCommand = value; }
        }

        public ICommand ExcelBrowseCommand
        {
            get { return m_excelBrowseCommand; }
            set { m_excelBrowseCommand = value; }
        }

        public ICommand ConvertToExcelCommand
        {
            get { return m_convertToExcelCommand; }
            set { m_convertToExcelCommand = value; }
        }

        #region Methods

        public override void ShowDialog()
        {
            dialog.Header = Resources.ConvertToExcel;
            // Application is fully qualified because System.Windows.Forms is also imported and
            // both namespaces define Application.
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            var control = new PDFToExcelControl();
            control.DataContext = this;
            dialog.Content = control;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void OnBrowseCommand()
        {
            var openFileDialog = new OpenFileDialog
            {
                RestoreDirectory = true,
                ShowReadOnly = true,
                Multiselect = false,
                Filter = ""
            };
            // With Multiselect off, at most one name comes back, and the length check guards index
            // 0. A cancelled dialog leaves PdfFilePath unchanged.
            if (openFileDialog.ShowDialog() == DialogResult.OK && openFileDialog.FileNames.Length > 0)
            {
                PdfFilePath = openFileDialog.FileNames[0];
            }
        }

        private void OnExcelBrowseCommand()
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            // Only OK updates the path. Cancelling keeps the previous folder, which starts as the
            // constructor's default.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                DownloadToPath = folderBrowserDialog.SelectedPath;
            }
        }

        private void OnConvertToExcelCommand()
        {
            ShowBusy = true;
            // ConvertInBackground reads the two path fields when it runs, not when the command is
            // invoked.
            RunTaskInBackground(ConvertInBackground, null);
        }

        private void ConvertInBackground()
        {
            // Runs off the UI thread; ShowBusy is cleared even if the conversion throws.
            try
            {
                PDFToExcel.ConvertPDFToExcel(m_pdfFilePath, m_downloadToPath);
            }
            finally
            {
                ShowBusy = false;
            }
        }

        #endregion        
    } 
    #endregion
}
