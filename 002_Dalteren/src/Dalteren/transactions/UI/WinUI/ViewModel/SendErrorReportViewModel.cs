/*
 * Drives a two-page error report dialog. The user picks one of the three latest job histories, or
 * a given job id skips that choice. A background task then collects that job's files, encrypts and
 * compresses them through IssueReportingService, and exposes the resulting archive for opening or
 * upload. The three tri-state checkbox properties report progress per step: null while running,
 * true when done, and false if not reached or failed. One dialog window is held in a field, and
 * its Content is swapped between the two controls, both bound to this same instance.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class SendErrorReportViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Format template whose single placeholder receives the archive path in OnUploadCommand.
        /// </summary>
        private readonly string UPLOAD_URL = "http://update.systemtransactionapp.com/before.php?filename={0}";

        private string m_collectDataCheckBoxContent;
        private string m_zipDataCheckBoxContent;
        private string m_encryptCheckBoxContent;

        /// <summary>
        /// Tri-state progress flags bound to the step checkboxes. WorkOnBackground sets each to
        /// null while its step runs and to true afterwards, and the catch in Continue turns a
        /// left-over null into false.
        /// </summary>
        private Nullable<bool> m_collectDataCheckBoxChecked = false;
        private Nullable<bool> m_zipDataCheckBoxChecked = false;
        private Nullable<bool> m_encryptDataCheckBoxChecked = false;

        private List<PRIVERIO.History> m_issueHistories;
        private PRIVERIO.History m_selectedIssue;
        /// <summary>
        /// True when the constructor receives a non-null job id, so the selection page is bypassed.
        /// </summary>
        private bool m_skipFirstPage;
        private string subject;
        private string errorDetail;
        /// <summary>
        /// Full archive path returned by CompressData. It stays null until the background work
        /// finishes, and both the open-folder and upload commands read it.
        /// </summary>
        private string m_zipFilePath;
        private string m_zipFolderPath;
        private string m_zipFileName;
        /// <summary>
        /// One window serves both pages: ShowDialog and Continue replace its Content instead of
        /// opening new windows.
        /// </summary>
        private RadWindow dialog = new RadWindow();

        public ICommand OpenFileFolderCommand { get; private set; }
        public ICommand ContinueCommand { get; private set; }
        public ICommand OpenFileCommand { get; private set; }
        public ICommand UploadCommand { get; private set; }

        public PRIVERIO.History SelectedIssue
        {
            get
            {
                return m_selectedIssue;
            }
            set
            {
                this.Set(() => this.SelectedIssue, ref m_selectedIssue, value);
            }
        }

        public string Subject
        {
            get
            {
                return subject;
            }

            set
            {
                this.Set(() => this.Subject, ref subject, value);
            }
        }

        public string ZipFolderPath
        {
            get
            {
                return m_zipFolderPath;
            }
            set
            {
                this.Set(() => this.ZipFolderPath, ref m_zipFolderPath, value);
            }
        }

        public string ZipFileName
        {
            get
            {
                return m_zipFileName;
            }
            set
            {
                this.Set(() => this.ZipFileName, ref m_zipFileName, value);
            }
        }


        public string ErrorDetail
        {
            get
            {
                return errorDetail;
            }

            set
            {
                this.Set(() => this.ErrorDetail, ref errorDetail, value);
            }
        }



        public string CollectDataCheckBoxContent
        {
            get
            {
                return m_collectDataCheckBoxContent;
            }
            set
            {
                this.Set(() => this.CollectDataCheckBoxContent, ref m_collectDataCheckBoxContent, value);
            }
        }

        public string ZipDataCheckBoxContent
        {
            get
            {
                return m_zipDataCheckBoxContent;
            }
            set
            {
                this.Set(() => this.ZipDataCheckBoxContent, ref m_zipDataCheckBoxContent, value);
            }
        }

        public string EncryptCheckBoxContent
        {
            get
            {
                return m_encryptCheckBoxContent;
            }
            set
            {
                this.Set(() => this.EncryptCheckBoxContent, ref m_encryptCheckBoxContent, value);
            }
        }

        public Nullable<bool> CollectDataCheckBoxChecked
        {
            get
            {
                return m_collectDataCheckBoxChecked;
            }
            set
            {
                this.Set(() => this.CollectDataCheckBoxChecked, ref m_collectDataCheckBoxChecked, value);
            }
        }

        public Nullable<bool> ZipDataCheckBoxChecked
        {
            get
            {
                return m_zipDataCheckBoxChecked;
            }
            set
            {
                this.Set(() => this.ZipDataCheckBoxChecked, ref m_zipDataCheckBoxChecked, value);
            }
        }

        public Nullable<bool> EncryptCheckBoxChecked
        {
            get
            {
                return m_encryptDataCheckBoxChecked;
            }
            set
            {
                this.Set(() => this.EncryptCheckBoxChecked, ref m_encryptDataCheckBoxChecked, value);
            }
        }

        public List<PRIVERIO.History> IssueHistories
        {
            get
            {
                return m_issueHistories;
            }
            set
            {
                this.Set(() => this.IssueHistories, ref m_issueHistories, value);
            }
        }

        /// <summary>
        /// A non-null jobId loads that single history straight into SelectedIssue. A null jobId
        /// fills IssueHistories so the user can choose.
        /// </summary>
        public SendErrorReportViewModel(string jobType, string jobId)
        {
            m_skipFirstPage = jobId != null;

            dialog.ResizeMode = ResizeMode.NoResize;
            m_collectDataCheckBoxContent = Resources.CollectingData;
            m_zipDataCheckBoxContent = Resources.CompressingData;
            m_encryptCheckBoxContent = Resources.EncryptingData;
            OpenFileFolderCommand = new RelayCommand(OnOpenFileFolderCommand);
            ContinueCommand = new RelayCommand(OnContinue);
            OpenFileCommand = new RelayCommand<string>(OnOpenFileCommand);
            UploadCommand = new RelayCommand(OnUploadCommand);

            if (m_skipFirstPage)
            {
                SelectedIssue = ServiceFactory.HistoryManager.Get(jobId);
            }
            else
            {
                GetIssues();
            }
        }

        /// <summary>
        /// Owner and placement are set before any content. When the first page is skipped, Continue
        /// starts the background work before the modal ShowDialog call blocks this thread until the
        /// window closes.
        /// </summary>
        public override void ShowDialog()
        {
            dialog.Header = Resources.SendReport;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.Owner = Application.Current.MainWindow;
            if (m_skipFirstPage)
            {
                Continue();
            }
            else
            {
                var sendErrorReportControl = new CollectErrorReportControl();
                sendErrorReportControl.DataContext = this;
                dialog.Content = sendErrorReportControl;
            }
            dialog.ShowDialog();
        }

        private void GetIssues()
        {
            // Keeps the histories with the latest StartTime, newest first, at most three; if fewer
            // exist, all of them are kept.
            var histories = ServiceFactory.HistoryManager.GetAll().OrderByDescending(history => history.StartTime).Take(3).ToList();
            int serialNo = 1;
            histories.ForEach(delegate (History history)
            {
                // Numbers the kept histories 1, 2, 3 in sorted order, so the newest gets 1.
                history.SerialNO = serialNo++;
                // Keeps only the text after the last backslash, so a File of C:\jobs\a.xls gives
                // a.xls; a null File leaves FileName null.
                history.FileName = history.File?.Split('\\').Last();
            });

            IssueHistories = new List<History>(histories);
        }

        private void OnOpenFileCommand(string filePath)
        {
            FileHelper.OpenFile(filePath);
        }

        private void OnContinue()
        {
            // Proceeds only when an issue is set and its IsSelected flag is true. A null
            // SelectedIssue counts as not selected and shows the alert instead.
            if (SelectedIssue?.IsSelected ?? false)
            {
                Continue();
            }
            else
            {
                UIManager.ShowPopupAlert(Resources.SelectActivity, Resources.SelectActivityMessage, null);
            }
        }

        private void Continue()
        {
            // The progress page is shown first, and the work then runs on a thread-pool task so
            // the dialog stays responsive.
            var sendErrorReportControl = new SendErrorReportControl();
            sendErrorReportControl.DataContext = this;
            dialog.Content = sendErrorReportControl;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    WorkOnBackground();
                }
                catch (Exception ex)
                {
                    // A step still null here is the one that threw, so it is reset to false and
                    // its checkbox shows unfinished rather than busy. For example, if EncryptData
                    // fails, Collect stays true, Encrypt goes from null to false, and Zip keeps
                    // its initial false.
                    if (CollectDataCheckBoxChecked == null) { CollectDataCheckBoxChecked = false; }
                    if (EncryptCheckBoxChecked == null) { EncryptCheckBoxChecked = false; }
                    if (ZipDataCheckBoxChecked == null) { ZipDataCheckBoxChecked = false; }
                    // The alert is raised through the application dispatcher because this code
                    // runs off the UI thread.
                    Application.Current.Dispatcher.Invoke(() => UIManager.ShowPopupAlert(Resources.SendReport, ex.Message, null));
                }
            });
        }

        /// <summary>
        /// Runs the steps strictly in the order collect, encrypt, compress. Any exception stops the
        /// remaining steps and is handled by the catch in Continue.
        /// </summary>
        private void WorkOnBackground()
        {
            CollectDataCheckBoxChecked = null;
            CollectData();
            CollectDataCheckBoxContent = Resources.CollectedData;
            CollectDataCheckBoxChecked = true;

            EncryptCheckBoxChecked = null;
            EncryptData();
            EncryptCheckBoxContent = Resources.EncryptedData;
            EncryptCheckBoxChecked = true;

            ZipDataCheckBoxChecked = null;
            // The returned path is stored before the FileInfo below reads it, and the two commands
            // use it later.
            m_zipFilePath = CompressData();
            ZipDataCheckBoxContent = Resources.CompressedData;
            ZipDataCheckBoxChecked = true;

            // Splits the archive path for display, for example C:\tmp\r.zip gives the folder
            // C:\tmp and the name r.zip.
            var fi = new FileInfo(m_zipFilePath);
            ZipFolderPath = fi.DirectoryName;
            ZipFileName = fi.Name;
        }

        private void CollectData()
        {
            // Requires SelectedIssue to be set; a null value throws here, and the catch in
            // Continue reports it.
            string jobId = SelectedIssue.JobId;
            string fileMappingPath = ServiceFactory.HistoryManager.GetHistoryMappingConfigFilePath(jobId);
            string settingPath = ServiceFactory.FilePersistenceService.GetSystemFilePath(null, Constants.SYSTEM_SETTING_FILE_PATH,
                                                                                         Constants.FILE_NAME_SYSTEM_SETTINGS);
            string jobSettingPath = ServiceFactory.FilePersistenceService.GetSystemFilePath(Constants.SYSTEM_JOBSETTING_FOLDER_PATH,
                                                                                            jobId, Constants.FILE_NAME_SYSTEM_SETTINGS);
            string p8Path = ServiceFactory.FilePersistenceService.GetSystemFilePath(Constants.DEFAULT_SCRIPTPATH, jobId, Constants.FILE_EXTENSION_P8);

            // Four files are always gathered: the job's history mapping file as text, the system
            // settings and job settings as XML, and the job's script file typed as workflow.
            var fileInfos = new List<FileInformation>() {
                new FileInformation
                {
                    FilePath = fileMappingPath,
                    Type = Constants.FILETYPE_TEXT
                },
                new FileInformation
                {
                    FilePath = settingPath,
                    Type = Constants.FILETYPE_XML
                },
                new FileInformation
                {
                    FilePath =p8Path ,
                    Type = Constants.FILETYPE_WORKFLOW
                },
                new FileInformation
                {
                    FilePath = jobSettingPath,
                    Type = Constants.FILETYPE_XML
                }
            };

            // Export jobs also include the job's input workbook from the input folder.
            if (SelectedIssue.Action == ProcessingMode.Export)
            {
                string inputFilePath = ServiceFactory.FilePersistenceService.GetSystemFilePath(Constants.INPUT_FOLDER_PATH, jobId,
                                                                                               Constants.FILE_EXTENSION_XLS);
                fileInfos.Add(new FileInformation()
                {
                    FilePath = inputFilePath,
                    Type = Constants.FILETYPE_EXCEL_WORKBOOK
                });
            }

            // Hands the file list, the chosen history and the shared QBInfo to the reporting
            // service.
            IssueReportingService.CollectData(fileInfos, SelectedIssue, StaticDataProvider.Instance.QBInfo);
        }

        private void EncryptData()
        {
            IssueReportingService.EncryptData();
        }

        private string CompressData()
        {
            return IssueReportingService.CompressData();
        }

        private void OnOpenFileFolderCommand()
        {
            // Depends on the background work having finished, because m_zipFilePath is null until
            // compression returns.
            FileHelper.ShowFileInFolder(m_zipFilePath);
        }

        private void OnUploadCommand()
        {
            // Inserts the archive path into UPLOAD_URL, URL-decodes the whole string, and passes
            // the result to Process.Start, which opens it with the shell's default handler.
            System.Diagnostics.Process.Start(HttpUtility.UrlDecode(string.Format(UPLOAD_URL, m_zipFilePath)));
        }

        public void ActionCancelled()
        {
            // Clears the busy flag inherited from DialogViewModelBase.
            ShowBusy = false;
        }
    }
}
