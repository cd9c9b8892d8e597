/*
 * Runs the delete screen: it lists past delete history, reopens a stored job's entities into
 * grids, and runs a bulk delete over the entities the user selected. OnSearchCommand fills
 * ImportHistories. OnDetail and OnDeleteDetail load a job's stored entities, and OnDeleteDetail
 * also rebuilds Job from the history counts. OnDeleteCommand asks for confirmation and then calls
 * ProcessDelete. ProcessDelete starts the job, records history and subscribes HandleNotification
 * to the polling service. On completion, or when ActionCancelled stops the job, HandleJobCompleted
 * sorts priverioEntitiesToDelete into success and error lists and persists them through
 * UpdateHistory. The detail loaders null EntityName after copying it to m_entityNameBackup, so
 * every later delete and history step reads EntityName ?? m_entityNameBackup.
 */
using CsvHelper;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Platform;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Adds delete-specific state to CommonDeleteExportViewModel: the running job, the entities
    /// sent for deletion, which pane last filled the export grid, and the split of results into
    /// success and error collections.
    /// </summary>
    public class DeleteViewModel : CommonDeleteExportViewModel
    {
        /// <summary>
        /// Raised on the UI thread with a mapping config and entity type before detail data is
        /// shown, so the view can build grid columns; OnDetail waits until a handler is attached.
        /// </summary>
        public event Action<MappingConfig, EntityType> PopulateColumnEvent;

        /// <summary>
        /// Default constructor of Delete View
        /// </summary>
        public DeleteViewModel()
        {
            // These panes start collapsed; DataTabVisibility and IdTextBoxVisibility are not set
            // here, so they keep the enum default, Visible.
            m_uploadedFilesGVVisibility = Visibility.Collapsed;
            m_exportGVVisibility = Visibility.Collapsed;
            m_errorTabVisibility = Visibility.Collapsed;
            m_successTabVisibility = Visibility.Collapsed;
            m_editButtonVisibility = Visibility.Collapsed;
            m_fileDetailsTabVisibility = Visibility.Collapsed;
            // Each command maps to one handler below; DeleteCommand receives the grid's current
            // entity list, and ProcessDelete keeps only the selected items.
            SearchCommand = new RelayCommand(OnSearchCommand);
            OpenFileCommand = new RelayCommand<string>(OnOpenFileCommand);
            DetailCommand = new RelayCommand<History>(OnDetail);
            DeleteCommand = new RelayCommand<List<PRIVERIOEntity>>(OnDeleteCommand);
            EditCommand = new RelayCommand(OnEditCommand);
            m_importHistories = new ObservableCollection<History>();
            m_errorFileData = new ObservableCollection<PRIVERIOEntity>();
            m_successFileData = new ObservableCollection<PRIVERIOEntity>();
            #region Create the list of entity
            // Export entities are the base list, but the transaction-family names are removed and
            // re-added as plain EntityItem mappings; ToDeleteLists is added without being removed
            // first.
            var entityMappings = StaticDataProvider.Instance.ExportEntities.ToEntityMapping();
            entityMappings.RemoveAll(x => x.EntityName == Resources.Transaction || x.EntityName == Resources.TransactionList || x.EntityName == Resources.Currency || x.EntityName == Resources.ExpenseTransaction || x.EntityName == Resources.AnyTransaction);
            var transaction = new EntityItem(Resources.Transaction);
            var transactionList = new EntityItem(Resources.TransactionList);
            var currency = new EntityItem(Resources.Currency);
            var expenseTransaction = new EntityItem(Resources.ExpenseTransaction);
            var anyTransaction = new EntityItem(Resources.AnyTransaction);
            var deletedLists = new EntityItem(Resources.ToDeleteLists);
            entityMappings.Add(transaction.ToEntityMapping());
            entityMappings.Add(transactionList.ToEntityMapping());
            entityMappings.Add(currency.ToEntityMapping());
            entityMappings.Add(expenseTransaction.ToEntityMapping());
            entityMappings.Add(anyTransaction.ToEntityMapping());
            entityMappings.Add(deletedLists.ToEntityMapping());

            // The second sort re-sorts by TxnOrList descending, and because LINQ ordering is
            // stable, names stay alphabetical inside each TxnOrList group.
            AllEntities = new ObservableCollection<EntityMapping>(entityMappings.OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));
            // A blank first entry lets the selector show no entity chosen.
            AllEntities.Insert(0, new EntityMapping { EntityName = string.Empty, MappingName = string.Empty });
            #endregion
        }

        #region Properties

        /// <summary>
        /// ImportHistories
        /// </summary>
        public ObservableCollection<History> ImportHistories
        {
            get { return m_importHistories; }
            set
            {
                // MvvmLight's Set stores the value and raises PropertyChanged only when the new
                // value differs from the old one.
                Set(() => ImportHistories,
                    ref m_importHistories, value);
            }
        }

        /// <summary>
        /// Error File data
        /// </summary>
        public ObservableCollection<PRIVERIOEntity> ErrorFileData
        {
            get { return m_errorFileData; }
            set
            {
                Set(() => ErrorFileData,
                    ref m_errorFileData, value);
            }
        }

        /// <summary>
        /// Success file data
        /// </summary>
        public ObservableCollection<PRIVERIOEntity> SuccessFileData
        {
            get { return m_successFileData; }
            set
            {
                Set(() => SuccessFileData,
                    ref m_successFileData, value);
            }
        }

        /// <summary>
        /// GridView index
        /// </summary>
        public int SelectedIndex
        {
            // The grid visibilities are updated before the index is stored; an index that matches
            // no branch stores the value but leaves both grids unchanged.
            get { return m_selectedIndex; }
            set
            {
                if (value == (int)RadPaneEnum.UploadedFiles)
                {
                    UploadedFilesGVVisibility = Visibility.Visible;
                    ExportGVVisibility = Visibility.Collapsed;
                }
                else if (value == (int)RadPaneEnum.QuickBooksSearch)
                {
                    UploadedFilesGVVisibility = Visibility.Collapsed;
                    // The export grid is shown again only for the pane that last filled it; for
                    // example, switching to QuickBooksSearch while m_activeTab is FileDetails
                    // keeps it collapsed.
                    ExportGVVisibility = m_activeTab == ActiveTab.QuickBooksSearch ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value == (int)RadPaneEnum.WaitingForResponse)
                {
                    UploadedFilesGVVisibility = Visibility.Collapsed;
                    ExportGVVisibility = Visibility.Collapsed;
                }
                else if (value == (int)RadPaneEnum.SearchByReferenceNo)
                {
                    UploadedFilesGVVisibility = Visibility.Collapsed;
                    ExportGVVisibility = m_activeTab == ActiveTab.SearchByReferenceNo ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (value == (int)RadPaneEnum.FileDetails)
                {
                    UploadedFilesGVVisibility = Visibility.Collapsed;
                    ExportGVVisibility = m_activeTab == ActiveTab.FileDetails ? Visibility.Visible : Visibility.Collapsed;
                }
                Set(() => SelectedIndex, ref m_selectedIndex, value);
            }
        }

        /// <summary>
        /// Export pane tab index
        /// </summary>
        public int ExportTabIndex
        {
            get { return m_exportTabIndex; }
            set
            {
                Set(() => ExportTabIndex, ref m_exportTabIndex, value);
            }
        }

        /// <summary>
        /// Processed entity count
        /// </summary>
        public int TotalProcessedCount
        {
            get { return m_totalProcessedCount; }
            set
            {
                Set(() => TotalProcessedCount, ref m_totalProcessedCount, value);
            }
        }

        /// <summary>
        /// FileName
        /// </summary>
        public string FileName
        {
            get { return m_fileName; }
            set
            {
                Set(() => FileName, ref m_fileName, value);
            }
        }

        /// <summary>
        /// Reference No
        /// </summary>
        public string RefNo
        {
            get { return m_refNo; }
            set
            {
                Set(() => RefNo, ref m_refNo, value);
            }
        }

        /// <summary>
        /// Uploaded FilesGV visibility
        /// </summary>
        public Visibility UploadedFilesGVVisibility
        {
            get { return m_uploadedFilesGVVisibility; }
            set
            {
                Set(() => UploadedFilesGVVisibility,
                    ref m_uploadedFilesGVVisibility, value);
            }
        }

        /// <summary>
        /// ExportGV visibility
        /// </summary>
        public Visibility ExportGVVisibility
        {
            get { return m_exportGVVisibility; }
            set
            {
                Set(() => ExportGVVisibility,
                    ref m_exportGVVisibility, value);
            }
        }

        /// <summary>
        /// Data tab visibility
        /// </summary>
        public Visibility DataTabVisibility
        {
            get { return m_dataTabVisibility; }
            set
            {
                Set(() => DataTabVisibility,
                    ref m_dataTabVisibility, value);
            }
        }

        /// <summary>
        /// Error tab visibility
        /// </summary>
        public Visibility ErrorTabVisibility
        {
            get { return m_errorTabVisibility; }
            set
            {
                Set(() => ErrorTabVisibility,
                    ref m_errorTabVisibility, value);
            }
        }

        /// <summary>
        /// Success tab visibility
        /// </summary>
        public Visibility SuccessTabVisibility
        {
            get { return m_successTabVisibility; }
            set
            {
                Set(() => SuccessTabVisibility,
                    ref m_successTabVisibility, value);
            }
        }

        /// <summary>
        /// TextBox for Id search visibility status
        /// </summary>
        public Visibility IdTextBoxVisibility
        {
            get { return m_idTextBoxVisibility; }
            set
            {
                Set(() => IdTextBoxVisibility,
                    ref m_idTextBoxVisibility, value);
            }
        }

        /// <summary>
        /// Edit button visibility for Id search visibility status
        /// </summary>
        public Visibility EditButtonVisibility
        {
            get { return m_editButtonVisibility; }
            set
            {
                Set(() => EditButtonVisibility,
                    ref m_editButtonVisibility, value);
            }
        }

        /// <summary>
        /// File details company name
        /// </summary>
        public string FileDetailsCompany
        {
            get { return m_fileDetailsCompany; }
            set
            {
                Set(() => FileDetailsCompany,
                       ref m_fileDetailsCompany, value);
            }
        }

        /// <summary>
        /// File details file nmae
        /// </summary>
        public string FileDetailsFile
        {
            get { return m_fileDetailsFile; }
            set
            {
                Set(() => FileDetailsFile,
                       ref m_fileDetailsFile, value);
            }
        }

        /// <summary>
        /// File details entity name
        /// </summary>
        public string FileDetailsEntity
        {
            get { return m_fileDetailsEntity; }
            set
            {
                Set(() => FileDetailsEntity,
                       ref m_fileDetailsEntity, value);
            }
        }

        /// <summary>
        /// File details tab visibility
        /// </summary>
        public Visibility FileDetailsTabVisibility
        {
            get { return m_fileDetailsTabVisibility; }
            set
            {
                Set(() => FileDetailsTabVisibility,
                    ref m_fileDetailsTabVisibility, value);
            }
        }

        /// <summary>
        /// SearchCommand
        /// </summary>
        public ICommand SearchCommand { get; set; }

        /// <summary>
        /// Open filtered csv file to show errors
        /// </summary>
        public ICommand OpenFileCommand { get; private set; }

        /// <summary>
        /// Open import detail panel
        /// </summary>
        public ICommand DetailCommand { get; private set; }

        /// <summary>
        /// Delete command
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Edit command
        /// </summary>
        public ICommand EditCommand { get; private set; }

        /// <summary>
        /// Current job, opened in detail panel
        /// </summary>
        public DeleteService.PRIVERIO.DeleteJob Job
        {
            // Plain field access that raises no change notification; ProcessDelete,
            // HandleJobCompleted and the history methods all read this shared job.
            get { return m_job; }
            set { m_job = value; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// On Search
        /// </summary>
        private void OnSearchCommand()
        {
            // Busy state and the entity grid are reset on the calling thread, and the history
            // query runs in the background.
            SetBusy(true);
            ClearPRIVERIOEntitites();
            AsyncManager.RunTaskBackground(() =>
            {
                // Only DELETE and UPSSTORE histories whose start date falls inclusively within the
                // selected range are kept, newest first and capped at 100 rows.
                var delHistories = ServiceFactory.HistoryManager.GetAll().Where(history => (history.Action == HistoryAction.DELETE || history.Action == HistoryAction.UPSSTORE) && history.StartTime.Date >= SelectedDateFrom && history.StartTime.Date <= SelectedDateTo).OrderByDescending(q => q.StartTime).Take(100).ToList();
                // Serial numbers restart at 1 on each search and follow the newest-first order.
                int serialNo = 1;
                delHistories.ForEach(history =>
                {
                    history.SerialNO = serialNo++;
                    // Shows only the last backslash-separated segment, so "C:\\data\\del.csv"
                    // becomes "del.csv"; a null File leaves FileName null.
                    history.FileName = history.File?.Split('\\').Last();
                });
                // Assigned from the background task; UploadedFilesGVVisibility is forced visible
                // so the result list shows whatever pane was selected.
                ImportHistories = new ObservableCollection<History>(delHistories);
                UploadedFilesGVVisibility = Visibility.Visible;
                ExportGVVisibility = Visibility.Collapsed;
                SetBusy(false);
            });
        }

        /// <summary>
        /// On Open file
        /// </summary>
        /// <param name="filePath">File path</param>
        private void OnOpenFileCommand(string filePath)
        {
            FileHelper.OpenFile(filePath);
        }

        /// <summary>
        /// On detail
        /// </summary>
        /// <param name="operationHistory">History</param>
        public void OnDetail(History operationHistory)
        {
            // Clearing the previous job here means a delete started from this view deletes no
            // earlier job's stored history data in ProcessDelete.
            SetBusy(true);
            Clear();
            ClearPreviousJob();
            AsyncManager.RunTaskBackground(() =>
            {
                // Columns must exist before rows are bound, so the mapping for the history's
                // entity is loaded and handed to the view on the UI thread.
                if (PopulateColumnEvent != null)
                {
                    var entityType = Constants.ConvertToEntity(operationHistory.Entity);
                    var mappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, entityType).FirstOrDefault();
                    //lets populate the gridview if columns are not populated
                    UIManager.RunTaskInUIBackground(() =>
                    {
                        PopulateColumnEvent(mappingConfig, entityType);
                    });
                }
                else
                {
                    // With no handler attached yet, this task sleeps one second and calls OnDetail
                    // again, which starts a fresh background task; the current one stops here.
                    Thread.Sleep(1000);
                    OnDetail(operationHistory);
                    return;
                }

                EntityName = operationHistory.Entity;
                RaisePropertyChanged(() => EntityName);
                List<PRIVERIOEntity> transactions = null;
                // The stored history data is an untyped object; it is treated as a sequence of
                // PRIVERIOEntity, and a null result leaves the list null so the else branch clears the
                // grid.
                var historyData = ServiceFactory.HistoryManager.GetHistoryData(operationHistory.JobId);
                if (historyData != null) transactions = (historyData as System.Collections.IEnumerable).Cast<PRIVERIOEntity>().ToList();
                if (transactions != null && transactions.Count > 0)
                {
                    // Only entities marked Success are shown in the data grid for this view.
                    PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>(transactions.Where(x => x.Success));
                    FileName = operationHistory.FileName;
                    SuccessFileData.Clear();
                    ErrorFileData.Clear();
                }
                else
                {
                    ClearPRIVERIOEntitites();
                }
                // Both the success and the empty paths end here, so the file details pane opens
                // even when the job had no stored data.
                FileDetailsTabVisibility = Visibility.Visible;
                m_activeTab = ActiveTab.FileDetails;
                FileDetailsFile = operationHistory.File;
                FileDetailsEntity = operationHistory.Entity;
                // EntityName is copied to the backup and then nulled; delete and history code fall
                // back to m_entityNameBackup, and downloads fall back to FileDetailsEntity.
                m_entityNameBackup = EntityName;
                EntityName = null;
                // Because m_activeTab was just set to FileDetails, the SelectedIndex setter makes
                // the export grid visible.
                SelectedIndex = (int)RadPaneEnum.FileDetails;
                ExportTabIndex = 0;
                // Tab visibility and the end of the busy state are applied on the UI thread after
                // the data is set.
                UIManager.RunTaskInUIBackground(() =>
                {
                    SuccessTabVisibility = System.Windows.Visibility.Collapsed;
                    ErrorTabVisibility = System.Windows.Visibility.Collapsed;
                    DataTabVisibility = System.Windows.Visibility.Visible;
                    SetBusy(false);
                });
            });
        }

        /// <summary>
        /// On delete detail
        /// </summary>
        /// <param name="operationHistory"></param>
        public void OnDeleteDetail(History operationHistory)
        {
            // Unlike OnDetail, this neither waits for a PopulateColumnEvent handler nor clears the
            // previous job; Job is replaced below.
            SetBusy(true);
            Clear();
            AsyncManager.RunTaskBackground(() =>
            {
                if (PopulateColumnEvent != null)
                {
                    var entityType = Constants.ConvertToEntity(operationHistory.Entity);
                    var mappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, entityType).FirstOrDefault();
                    //lets populate the gridview if columns are not populated
                    UIManager.RunTaskInUIBackground(() =>
                    {
                        PopulateColumnEvent(mappingConfig, entityType);
                    });
                }
                // The job is rebuilt from stored history counts, with ProcessedCount set to
                // TotalCount so it reads as fully processed; a delete started afterwards removes
                // this job's stored history data.
                DeleteService.PRIVERIO.DeleteJob job = new DeleteService.PRIVERIO.DeleteJob();
                job.JobId = operationHistory.JobId;
                job.TotalCount = operationHistory.TotalCount;
                job.SuccessCount = operationHistory.SuccessCount;
                job.ErrorCount = operationHistory.ErrorCount;
                job.ProcessedCount = operationHistory.TotalCount;
                Job = job;
                List<PRIVERIOEntity> transactions = null;
                var historyData = ServiceFactory.HistoryManager.GetHistoryData(operationHistory.JobId);
                if (historyData != null) transactions = (historyData as System.Collections.IEnumerable).Cast<PRIVERIOEntity>().ToList();
                // A null result changes nothing beyond the earlier Clear; an empty list switches
                // the panes and then clears the entity grid.
                if (transactions != null)
                {
                    EntityName = operationHistory.Entity;
                    DataTabVisibility = Visibility.Collapsed;
                    ExportGVVisibility = Visibility.Visible;
                    RaisePropertyChanged(() => EntityName);
                    if (transactions != null && transactions.Count > 0)
                    {
                        PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>(transactions);
                        // Each stored entity goes to exactly one list, chosen by its Success flag.
                        foreach (var priverioEntity in transactions)
                        {
                            if (priverioEntity.Success)
                            {
                                SuccessFileData.Add(priverioEntity);
                            }
                            else
                            {
                                ErrorFileData.Add(priverioEntity);
                            }
                        }
                        TotalProcessedCount = transactions.Count;
                        if (ErrorFileData.Count > 0)
                        {
                            ErrorTabVisibility = Visibility.Visible;
                        }
                        if (SuccessFileData.Count > 0)
                        {
                            SuccessTabVisibility = Visibility.Visible;
                        }

                        //Set the active tab
                        if (ErrorTabVisibility == Visibility.Visible)
                        {
                            ExportTabIndex = 1;
                        }
                        else if (SuccessTabVisibility == Visibility.Visible)
                        {
                            ExportTabIndex = 2;
                        }

                        FileDetailsTabVisibility = Visibility.Visible;
                        m_activeTab = ActiveTab.FileDetails;
                        FileDetailsFile = operationHistory.File;
                        FileDetailsEntity = operationHistory.Entity;
                        // Same backup-and-null step as OnDetail, so later delete and history code
                        // uses m_entityNameBackup.
                        m_entityNameBackup = EntityName;
                        EntityName = null;
                        SelectedIndex = (int)RadPaneEnum.FileDetails;
                        // Most of these values were set from the background task, so the
                        // notifications are raised again on the UI thread to refresh the bindings.
                        UIManager.RunTaskInUIBackground(() =>
                        {
                            RaisePropertyChanged(() => SuccessFileData);
                            RaisePropertyChanged(() => ErrorFileData);
                            RaisePropertyChanged(() => UploadedFilesGVVisibility);
                            RaisePropertyChanged(() => ExportGVVisibility);
                            RaisePropertyChanged(() => DataTabVisibility);
                            RaisePropertyChanged(() => SuccessTabVisibility);
                            RaisePropertyChanged(() => SelectedIndex);
                            RaisePropertyChanged(() => ExportTabIndex);
                            RaisePropertyChanged(() => FileName);
                            RaisePropertyChanged(() => PRIVERIOEntities);
                        });
                    }
                    else
                    {
                        ClearPRIVERIOEntitites();
                    }
                }
                SetBusy(false);
            });
        }

        /// <summary>
        /// Confirms a delete of the given list; the prompt names lists or transactions depending on
        /// whether the current entity converts to deletedtxnlist.
        /// </summary>
        public void OnDeleteCommand(List<PRIVERIOEntity> filteredPRIVERIOEntity)
        {
            string jobname = (Constants.ConvertToEntity((EntityName ?? m_entityNameBackup)) == EntityType.deletedtxnlist) ? Resources.ToDeleteTransactionsAndListname : Resources.ToDeleteTransactionsname;
            RadWindow.Confirm(string.Format(Resources.Do_You_Want_To_Delete, jobname), (s, e) =>
            {
                // ProcessDelete runs only on an explicit true result; cancelling or closing the
                // dialog (false or null) does nothing.
                if (e.DialogResult == true) ProcessDelete(filteredPRIVERIOEntity);
            });
        }

        /// <summary>
        /// Records a STARTED DELETE history row for the newly started Job, with start and end both
        /// set to now; it does nothing when Job is null.
        /// </summary>
        private void AddHistory()
        {
            if (Job == null)
                return;
            History history = new History();
            history.Action = HistoryAction.DELETE;
            history.EndTime = DateTime.Now;
            history.StartTime = DateTime.Now;
            history.JobStatus = JobStatus.STARTED.ToString();
            history.Entity = (EntityName ?? m_entityNameBackup);
            history.TotalCount = Job.TotalCount;
            // An empty FileName leaves File unset instead of storing an empty path.
            if (!string.IsNullOrEmpty(FileName))
            {
                history.File = FileName;
            }
            history.JobId = Job.JobId;
            ServiceFactory.HistoryManager.Create(history);
        }

        /// <summary>
        /// Finalises the history row that AddHistory created for the same JobId, copying the job's
        /// status and counts.
        /// </summary>
        private void UpdateHistory()
        {
            if (Job == null)
                return;
            // The record returned for Job.JobId is used directly, so this relies on AddHistory
            // having run for that job.
            History history = ServiceFactory.HistoryManager.Get(Job.JobId);
            history.Action = HistoryAction.DELETE;
            history.EndTime = DateTime.Now;
            history.JobStatus = Job.Status.ToString();
            history.Entity = (EntityName ?? m_entityNameBackup);
            history.TotalCount = Job.TotalCount;
            history.ErrorCount = Job.ErrorCount;
            history.SuccessCount = Job.SuccessCount;
            if (!string.IsNullOrEmpty(FileName))
            {
                history.File = FileName;
            }
            history.JobId = Job.JobId;

            ServiceFactory.HistoryManager.Update(history);
            // Stores the mapping and the entities sent for deletion, with their final Success and
            // Error flags; OnDetail and OnDeleteDetail later reload them by JobId.
            ServiceFactory.HistoryManager.CreateMappingConfig(history.JobId, UserMapping);
            ServiceFactory.HistoryManager.CreateData(history.JobId, priverioEntitiesToDelete);
        }

        /// <summary>
        /// Execute delete job
        /// </summary>
        /// <param name="filteredPRIVERIOEntity">Entity list from which the selected PRIVERIOEntities are deleted</param>
        public void ProcessDelete(List<PRIVERIOEntity> filteredPRIVERIOEntity)
        {
            // Clearing this flag makes ActionCancelled stop the delete job instead of cancelling a
            // base-class fetch.
            m_isFetchingPart = false;
            // Only entities flagged Selected are deleted; Clear runs before the empty check, so
            // even an empty selection wipes the previous result lists.
            priverioEntitiesToDelete = filteredPRIVERIOEntity.Where(x => x.Selected == true).ToList();
            Dictionary<string, PRIVERIOEntity> m_deletedEntitiesDic = new Dictionary<string, PRIVERIOEntity>();

            Clear();
            if (priverioEntitiesToDelete.Count <= 0)
            {
                return;
            }

            // Ids are deduplicated and empty ids are skipped; for example, ids A, A, "" and B give
            // two keys, A and B.
            priverioEntitiesToDelete.ForEach(x =>
            {
                if (!string.IsNullOrEmpty(x.Id) && !m_deletedEntitiesDic.ContainsKey(x.Id))
                    m_deletedEntitiesDic.Add(x.Id, x);
            });

            string[] refNumbers;
            if (ServiceFactory.LicenseService.GetSubscriptionInfo().Status == LicenseStatus.Licensed)
            {
                refNumbers = m_deletedEntitiesDic.Keys.ToArray();
            }
            else
            {
                // Without a Licensed subscription at most 50 ids are sent; the rest of
                // priverioEntitiesToDelete get no status and end up as errors in
                // HandleJobCompleted.
                refNumbers = m_deletedEntitiesDic.Keys.Take(50).ToArray(); //take 50 entity only in case of trail
            }

            #region add delete job history
            ShowBusy = true;
            JobContext context = new JobContext();
            // The job log level follows the main view model's debug switch: DEBUG when it is on,
            // ERROR otherwise.
            bool debugMode = ServiceLocator.Current.GetInstance<MainViewModel>().DebugEnabled;
            context.LogLevel = debugMode ? Dalteren.PRIVERIO.LogLevel.DEBUG : Dalteren.PRIVERIO.LogLevel.ERROR;
            UIManager.MakeCurrentConnectionAlive();
            if (Job != null)
            {
                // The id is copied to a local because Job is reassigned a few lines later, before
                // the background cleanup runs.
                string jobId = Job.JobId;
                AsyncManager.RunTaskBackground(() =>
                {
                    ServiceFactory.HistoryManager.DeleteHistoryData(jobId);
                });

            }
            // BulkDelete returns the started job, and AddHistory, RefNo and the progress text all
            // read it right away.
            Job = DalteRen.DeleteService.Deleter.BulkDelete(Constants.ConvertToEntity((EntityName ?? m_entityNameBackup)), refNumbers, context);
            AddHistory();
            RefNo = $"{Resources.BulkActionReferenceNo}:{Job.JobId}";
            UpdateProcessDetails(Job.TotalCount, Job.ProcessedCount);

            //subscribe to poller for result
            PollingService.Instance.Subscribers += HandleNotification;
            PollingService.Instance.Poll(Job.JobId, JobType.DELETE);
            #endregion
        }

        /// <summary>
        /// Every poll update for the job passes through here: a Completed status finalises the
        /// results, and any other status only refreshes progress.
        /// </summary>
        private void HandleNotification(object sender, JobEventArgs e)
        {
            var theJob = (DeleteService.PRIVERIO.DeleteJob)e.Job;
            if (e.Status == Resources.Completed)
            {
                HandleJobCompleted(theJob, false);
            }
            else
            {
                UpdateProcessDetails(theJob.TotalCount, theJob.ProcessedCount);
            }
        }

        /// <summary>
        /// Counts come from the job passed in, but per-entity results are read from the Job
        /// property's JobResult.
        /// </summary>
        private void HandleJobCompleted(DeleteService.PRIVERIO.DeleteJob job, bool userStopped)
        {
            UpdateProcessDetails(job.TotalCount, job.ProcessedCount);
            PollingService.Instance.Subscribers -= HandleNotification;

            var responseStatus = Job.JobResult;
            foreach (var priveRioEntity in priverioEntitiesToDelete)
            {
                ResponseStatus status = null;
                // Any exception from the lookup is swallowed and leaves status null, so that
                // entity is treated as having no result.
                try
                {
                    responseStatus.TryGetValue(priveRioEntity.Id, out status);
                }
                catch (Exception)
                {
                }
                // An entity with no result is always marked as an error; only a user stop also
                // increments ErrorCount and sets a Cancelled message.
                if (status == null)
                {
                    priveRioEntity.Error = true;
                    if (userStopped)
                    {
                        job.ErrorCount++;
                        priveRioEntity.ErrorMessage = new ErrorMessage(Resources.Cancelled);
                    }
                    priveRioEntity.Success = false;
                    ErrorFileData.Add(priveRioEntity);
                    continue;
                }
                // Statuses other than SUCCESS and ERROR leave the entity in neither list.
                if (status.Status == JobStatus.SUCCESS)
                {
                    priveRioEntity.Success = true;
                    SuccessFileData.Add(priveRioEntity);
                }
                else if (status.Status == JobStatus.ERROR)
                {
                    priveRioEntity.Success = false;
                    priveRioEntity.ErrorMessage = new ErrorMessage(status.ExecutionErrors?.FirstOrDefault()?.Message);
                    ErrorFileData.Add(priveRioEntity);
                }

            }
            // History is written before the tabs change, so the stored data carries the flags set
            // in the loop above.
            UpdateHistory();
            TotalProcessedCount = job.ProcessedCount;
            // Tabs and index follow the same rule as OnDeleteDetail: errors first, then successes.
            if (ErrorFileData.Count > 0)
            {
                ErrorTabVisibility = Visibility.Visible;
            }
            if (SuccessFileData.Count > 0)
            {
                SuccessTabVisibility = Visibility.Visible;
            }

            //Set the active tab
            if (ErrorTabVisibility == Visibility.Visible)
            {
                ExportTabIndex = 1;
            }
            else if (SuccessTabVisibility == Visibility.Visible)
            {
                ExportTabIndex = 2;
            }

            DataTabVisibility = Visibility.Collapsed;
            UIManager.RunTaskInUIBackground(() =>
            {
                RaisePropertyChanged(() => SuccessFileData);
                RaisePropertyChanged(() => ErrorFileData);
                RaisePropertyChanged(() => UploadedFilesGVVisibility);
                RaisePropertyChanged(() => ExportGVVisibility);
                RaisePropertyChanged(() => DataTabVisibility);
                RaisePropertyChanged(() => SelectedIndex);
                RaisePropertyChanged(() => ExportTabIndex);
                RaisePropertyChanged(() => FileName);
            });
            // Ends the busy state and resets the progress text, which HandleNotification may have
            // been updating during polling.
            ShowBusy = false;
            ClearProcessDetails();
        }

        /// <summary>
        /// Update job process details
        /// </summary>
        /// <param name="total"></param>
        /// <param name="processed"></param>
        public void UpdateProcessDetails(double total, double processed)
        {
            // Progress is processed × 100 / total; for example, 25 of 200 gives 12.5, and a
            // processed count of 0 leaves SyncProgressValue unchanged.
            SyncMessage = string.Format(Resources.SyncMessageFormatDelete, processed, total);
            if (processed != 0)
                SyncProgressValue = (Convert.ToDecimal((processed * 100) / total));
        }

        /// <summary>
        /// cancel delete job
        /// </summary>
        public void ActionCancelled()
        {
            // While the base class is still fetching, cancel goes to the base; once a delete has
            // started, the delete job is stopped instead.
            if (m_isFetchingPart)
            {
                base.ActionCancelled();
                return;
            }

            if (Job != null)
            {
                // The job is stopped and polling halted before finalising; every entity still
                // without a result is then marked Cancelled.
                DalteRen.DeleteService.Deleter.StopDelete(Job.JobId);
                PollingService.Instance.StopPoll(Job.JobId);
                HandleJobCompleted(Job, true);
            }

            // Repeated here for the case where no job exists, since HandleJobCompleted already
            // does this when it runs.
            ShowBusy = false;
            ClearProcessDetails();
        }

        /// <summary>
        /// On download
        /// </summary>
        /// <param name="controls">parameter</param>
        protected override void OnDownloadCommand(object controls)
        {
            // The first element of the command parameter must be the RadGridView to export from.
            var gridView = (controls as List<object>)[0] as RadGridView;
            // The selected format text is parsed to FileFormat ignoring case.
            var selectedFileFormat = (FileFormat)(Enum.Parse(typeof(FileFormat), SelectedFileFormat, true));
            // EntityName is null after a detail view, so FileDetailsEntity supplies the name; when
            // both are empty, the existing MappingConfig is kept.
            var entityName = EntityName ?? FileDetailsEntity;
            if (!string.IsNullOrEmpty(entityName))
                MappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, Constants.ConvertToEntity(entityName)).FirstOrDefault();
            DownloadSelectedRows(gridView, null, selectedFileFormat);
        }

        /// <summary>
        /// On Entity Change
        /// </summary>
        public override void OnEntitySelectedCommand()
        {
            // Base selection handling runs only when the entity actually changed from
            // m_OldEntityName.
            if(m_OldEntityName != EntityName)
            {
                base.OnEntitySelectedCommand();
            }
        }

        /// <summary>
        /// Populate Export GridView
        /// </summary>
        public override void PopulateExportGridView(Action doAction)
        {
            // A false result from the license alert stops everything before the base search runs
            // or any state changes.
            if (!ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.DELETE)) return;
            base.PopulateExportGridView(doAction);
            FileDetailsTabVisibility = Visibility.Collapsed;
            // Marking this pane as the grid's source lets the SelectedIndex setter show the export
            // grid when returning to it.
            m_activeTab = ActiveTab.QuickBooksSearch;
            ExportGVVisibility= Visibility.Visible;
            PriverioEntitiesCount = null;
        }

        /// <summary>
        /// Populate Export GridView
        /// </summary>
        public override void PopulateExportGridViewForRefNoSearch(Action doAction)
        {
            // Same flow as PopulateExportGridView, but the source pane is the reference-number
            // search.
            if (!ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.DELETE)) return;
            base.PopulateExportGridViewForRefNoSearch(doAction);
            FileDetailsTabVisibility = Visibility.Collapsed;
            m_activeTab = ActiveTab.SearchByReferenceNo;
            ExportGVVisibility = Visibility.Visible;
            PriverioEntitiesCount = null;
        }

        /// <summary>
        /// Clear
        /// </summary>
        private void Clear()
        {
            // Resets only the result state; PRIVERIOEntities and Job are left as they are.
            FileName = RefNo = string.Empty;
            SuccessFileData.Clear();
            ErrorFileData.Clear();
            SuccessTabVisibility = ErrorTabVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Clear previous job
        /// </summary>
        public void ClearPreviousJob()
        {
            Job = null;
        }

        /// <summary>
        /// Set visibility of textbox and button for Ref. no or Transaction Id search
        /// </summary>
        /// <param name="makeIdTextBoxVisible">True to make text box visible, False to make ed button visible</param>
        public void SetIdSearchControlsVisibility(bool makeIdTextBoxVisible)
        {
            // Exactly one of the id text box and the edit button is visible at a time.
            IdTextBoxVisibility = makeIdTextBoxVisible ? Visibility.Visible : Visibility.Collapsed;
            EditButtonVisibility = makeIdTextBoxVisible ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// On edit command
        /// </summary>
        private void OnEditCommand()
        {
            // Edit switches back to the id text box.
            SetIdSearchControlsVisibility(true);
        }
        #endregion

        /// <summary>
        /// Active tab of the delete view
        /// </summary>
        public enum ActiveTab
        {
            /// <summary>
            /// Records which pane last filled the export grid; the SelectedIndex setter compares it
            /// with the selected pane.
            /// </summary>
            QuickBooksSearch,
            SearchByReferenceNo,
            FileDetails
        }

        #region Variables
        private ObservableCollection<History> m_importHistories;
        private ObservableCollection<PRIVERIOEntity> m_errorFileData, m_successFileData;
        /// <summary>
        /// Set by ProcessDelete and read by HandleJobCompleted and UpdateHistory; it holds the
        /// selected entities, including any beyond the 50 sent when unlicensed.
        /// </summary>
        private List<PRIVERIOEntity> priverioEntitiesToDelete;
        private int m_selectedIndex, m_exportTabIndex, m_totalProcessedCount;
        private string m_fileName, m_refNo;
        private Visibility m_uploadedFilesGVVisibility, m_exportGVVisibility, m_dataTabVisibility, m_errorTabVisibility, m_successTabVisibility;
        private Visibility m_idTextBoxVisibility, m_editButtonVisibility, m_fileDetailsTabVisibility;
        /// <summary>
        /// Set by OnDetail, OnDeleteDetail and the two populate methods.
        /// </summary>
        private ActiveTab m_activeTab;
        /// <summary>
        /// m_entityNameBackup keeps the entity name after the detail loaders null EntityName.
        /// </summary>
        private string m_fileDetailsCompany, m_fileDetailsFile, m_fileDetailsEntity, m_entityNameBackup;
        /// <summary>
        /// Backing field for Job; it is replaced by ProcessDelete and OnDeleteDetail and nulled by
        /// ClearPreviousJob.
        /// </summary>
        private DeleteService.PRIVERIO.DeleteJob m_job;
        #endregion
    }
}
