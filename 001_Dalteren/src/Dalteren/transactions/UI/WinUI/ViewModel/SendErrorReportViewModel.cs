/*
 * Runs a two-page error-report dialog. The user picks one of the three most recent history
 * entries, or a given job id skips that choice. A background task then collects that job's files,
 * encrypts them and compresses them through IssueReportingService, with three tri-state checkboxes
 * tracking progress. The zip path it produces is kept so the folder can be opened or the file
 * uploaded. After construction, ShowDialog hosts both pages in one RadWindow by swapping its
 * Content, and each page binds to this instance.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class SendErrorReportViewModel : DialogViewModelBase
    {
        #region private
        private string m_collectDataCheckBoxContent;
        private string m_zipDataCheckBoxContent;
        private string m_encryptCheckBoxContent;
        /// <summary>
        /// The checked flags are tri-state: false is not started, null is in progress and true is
        /// done. WorkOnBackground moves each flag through those states in that order.
        /// </summary>
        private bool? m_collectDataCheckBoxChecked = false;
        private bool? m_zipDataCheckBoxChecked = false;
        private bool? m_encryptDataCheckBoxChecked = false;
        private List<History> m_issueHistories;
        private History m_selectedIssue;
        private bool m_skipFirstPage = false;
        private string subject;
        private string errorDetail;
        private string m_zipFilePath;
        private string m_zipFolderPath;
        private string m_zipFileName;
        /// <summary>
        /// One window per view model is reused for both pages. Continue replaces its Content, so
        /// closing it ends the whole flow.
        /// </summary>
        private RadWindow dialog = new RadWindow()
        {
            ResizeMode = ResizeMode.NoResize
        };
        #endregion private

        #region constructor
        public SendErrorReportViewModel(string jobType, string jobId)
        {
            m_collectDataCheckBoxContent = Properties.Resources.CollectingData;
            m_zipDataCheckBoxContent = Properties.Resources.CompressingData;
            m_encryptCheckBoxContent = Properties.Resources.EncryptingData;

            OpenFileFolderCommand = new RelayCommand(OnOpenFileFolderCommand);
            ContinueCommand = new RelayCommand(OnContinue);
            OpenFileCommand = new RelayCommand<string>(OnOpenFileCommand);
            UploadCommand = new RelayCommand(OnUploadCommand);

            // Only a null jobId shows the selection page. Any other value, even an empty string,
            // goes straight to the progress page.
            if (jobId == null) { m_skipFirstPage = false; }
            else
            {
                m_skipFirstPage = true;
            }

            if (m_skipFirstPage)
            {
                // The issue is loaded directly by id and GetIssues is not run, so IssueHistories
                // stays null on this path.
                SelectedIssue = ServiceFactory.HistoryManager.Get(jobId);
            }
            else
            {
                GetIssues();
            }
        }
        #endregion

        #region Public Property
        public ICommand OpenFileFolderCommand { get; private set; }
        public ICommand ContinueCommand { get; private set; }
        public ICommand OpenFileCommand { get; private set; }
        public ICommand UploadCommand { get; private set; }

        public History SelectedIssue
        {
            get
            {
                return m_selectedIssue;

            }
            set
            {
                Set(() => SelectedIssue, ref m_selectedIssue, value);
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
                Set(() => Subject, ref subject, value);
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
                Set(() => ZipFolderPath, ref m_zipFolderPath, value);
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
                Set(() => ZipFileName, ref m_zipFileName, value);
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
                Set(() => ErrorDetail, ref errorDetail, value);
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
                Set(() => CollectDataCheckBoxContent, ref m_collectDataCheckBoxContent, value);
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
                Set(() => ZipDataCheckBoxContent, ref m_zipDataCheckBoxContent, value);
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
                Set(() => EncryptCheckBoxContent, ref m_encryptCheckBoxContent, value);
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
                Set(() => CollectDataCheckBoxChecked, ref m_collectDataCheckBoxChecked, value);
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
                Set(() => ZipDataCheckBoxChecked, ref m_zipDataCheckBoxChecked, value);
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
                Set(() => EncryptCheckBoxChecked, ref m_encryptDataCheckBoxChecked, value);
            }
        }

        public List<History> IssueHistories
        {
            get
            {
                return m_issueHistories;
            }
            set
            {
                Set(() => IssueHistories, ref m_issueHistories, value);
            }
        }
        #endregion Public Property

        #region Public Functions

        public override void ShowDialog()
        {
            dialog.Header = Properties.Resources.SendReport;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The main window is set as owner so that CenterOwner places the dialog over it.
            dialog.Owner = System.Windows.Application.Current.MainWindow;

            if (m_skipFirstPage)
            {
                // When skipping, the background work starts before the modal window opens.
                // ShowDialog below then blocks until the user closes it.
                Continue();
            }
            else
            {
                CollectErrorReportControl control = new CollectErrorReportControl();
                control.DataContext = this;

                dialog.Content = control;
            }

            dialog.ShowDialog();
        }
        #endregion Public Functions

        #region Private Functions

        private void GetIssues()
        {
            // This keeps the three entries with the latest StartTime, newest first. Fewer are
            // listed if history holds fewer.
            List<History> historys = new List<History>(ServiceFactory.HistoryManager.GetAll().OrderByDescending(history => history.StartTime).Take(3));
            int serialNo = 1;
            historys.ForEach(history =>
            {
                // Serial numbers follow display order, so the newest entry gets 1 and the third
                // gets 3. They are written onto the History items themselves.
                history.SerialNO = serialNo++;
                // The display name is the last backslash-separated segment, so "C:\data\in.csv"
                // gives "in.csv". A null File leaves FileName null.
                history.FileName = history.File?.Split('\\').Last();
            });
            IssueHistories = new List<History>(historys);
        }

        private void OnOpenFileCommand(string filePath)
        {
            FileHelper.OpenFile(filePath);
        }


        private void OnContinue()
        {
            // Both a selected item and its IsSelected flag are required. Otherwise an alert asks
            // the user to choose an activity and the selection page stays shown.
            if (SelectedIssue?.IsSelected == true)
            {
                Continue();
            }
            else
            {
                UIManager.ShowPopupAlert(Properties.Resources.SelectActivity, Properties.Resources.SelectActivityMessage, null);
            }
        }

        private void Continue()
        {
            SendErrorReportControl control = new SendErrorReportControl();
            control.DataContext = this;
            dialog.Content = control;

            // The steps run on a background task so the modal dialog stays responsive. An
            // exception in any step skips the steps after it.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    WorkOnBackground();
                }
                catch (Exception ex)
                {
                    // A step that was in progress (null) is reset to false so it shows as not
                    // done. Steps that already finished stay true.
                    if (CollectDataCheckBoxChecked == null) { CollectDataCheckBoxChecked = false; }
                    if (EncryptCheckBoxChecked == null) { EncryptCheckBoxChecked = false; }
                    if (ZipDataCheckBoxChecked == null) { ZipDataCheckBoxChecked = false; }
                    // This catch runs on the background task, so the alert is shown through the
                    // application dispatcher on the UI thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(() => UIManager.ShowPopupAlert(Properties.Resources.SendReport, ex.Message, null));
                }
            });
        }

        private void WorkOnBackground()
        {
            // Each step follows the same pattern: null marks it busy, then the label switches to
            // its finished text and the box is checked. The encrypt and compress calls take no
            // arguments and always run after CollectData in this fixed order.
            CollectDataCheckBoxChecked = null;
            CollectData();
            CollectDataCheckBoxContent = Properties.Resources.CollectedData;
            CollectDataCheckBoxChecked = true;

            EncryptCheckBoxChecked = null;
            EncryptData();
            EncryptCheckBoxContent = Properties.Resources.EncryptedData;
            EncryptCheckBoxChecked = true;

            ZipDataCheckBoxChecked = null;
            // The returned path is stored in the field because the open-folder and upload commands
            // use it later.
            m_zipFilePath = CompressData();
            ZipDataCheckBoxContent = Properties.Resources.CompressedData;
            ZipDataCheckBoxChecked = true;

            // The zip path is split into its folder and file name for display, so
            // "C:\out\report.zip" gives "C:\out" and "report.zip".
            FileInfo fileInfo = new FileInfo(m_zipFilePath);

            ZipFolderPath = fileInfo.DirectoryName;
            ZipFileName = fileInfo.Name;
        }

        private void CollectData()
        {
            // SelectedIssue must be set by this point. If it is null, the exception is caught in
            // Continue and reported as an alert.
            string jobId = SelectedIssue.JobId;
            string historyMappingConfigFilePath = ServiceFactory.HistoryManager.GetHistoryMappingConfigFilePath(jobId);
            // The history config is looked up with a null folder and the History name, so it does
            // not depend on the job. The other paths are keyed by jobId.
            string historyConfigFilePath = ServiceFactory.FilePersistenceService.GetSystemFilePath(null, ApplicationConstant.History, ApplicationConstant.ConfigFileExtention);
            string jobConfigFilePath = ServiceFactory.FilePersistenceService.GetSystemFilePath(ApplicationConstant.Jobs, jobId, ApplicationConstant.ConfigFileExtention);
            string transactionHistoryFilePath = ServiceFactory.FilePersistenceService.GetSystemFilePath(ApplicationConstant.TransactionHistoryFolder, jobId, ApplicationConstant.TransactionFileExtention);

            // Four files are sent for every action: history mapping config, history config,
            // transaction history and job config.
            List<FileInformation> fileInformations = new List<FileInformation>()
            {
                new FileInformation()
                {
                    FilePath=historyMappingConfigFilePath,
                    Type=ApplicationConstant.HistoryMappingFile
                },
                new FileInformation()
                {
                    FilePath=historyConfigFilePath,
                    Type=ApplicationConstant.HistoryFile
                },
                  new FileInformation()
                {
                    FilePath=transactionHistoryFilePath,
                    Type=ApplicationConstant.TransactionHistory
                },
                new FileInformation()
                {
                    FilePath = jobConfigFilePath,
                    Type =  ApplicationConstant.JobFile
                }
            };


            switch (SelectedIssue.Action)
            {
                // Only an IMPORT issue adds the job's log file. Every other action sends just the
                // four base files.
                case HistoryAction.IMPORT:
                    string logPath = ServiceFactory.FilePersistenceService.GetSystemFilePath(ApplicationConstant.Logs, jobId, ApplicationConstant.LogFileExtention);
                    fileInformations.Add(new FileInformation()
                    {
                        FilePath = logPath,
                        Type = ApplicationConstant.LogFile
                    });
                    break;
                default:
                    break;
            }

            // The service receives the file list, the chosen issue record and the QBInfo held in
            // static data.
            IssueReportingService.CollectData(fileInformations,SelectedIssue,StaticDataProvider.Instance.QBInfo);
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
            // m_zipFilePath is only assigned once compression in WorkOnBackground has returned.
            FileHelper.ShowFileInFolder(m_zipFilePath);
        }

        private void OnUploadCommand()
        {
            // The upload uses the same zip path that WorkOnBackground stored after compression.
            IssueReportingService.UploadData(m_zipFilePath);
        }

        #endregion Private Functions
        public void ActionCancelled()
        {
            // Clears the base class busy indicator when the user cancels an action.
            ShowBusy = false;
        }
    }
}
