/*
 * Runs a screen that lists past delete jobs from history, shows the rows stored for one job, and
 * deletes selected rows through a background bulk-delete job whose progress arrives from a polling
 * service. OnSearchCommand fills ImportHistories. OnDetail and OnDeleteDetail read a job's stored
 * rows back into PRIVERIOEntities and the success and error collections. OnDeleteCommand asks for
 * confirmation, then ProcessDelete starts the job, writes a history record and subscribes
 * HandleNotification. HandleJobCompleted sorts every selected row by its job response, updates
 * that record with the rows, and switches tab visibility. Job, priverioEntitiesToDelete and
 * m_entityNameBackup carry state between these steps.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Platform;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// View model for the delete screen, built on the shared delete and export base, which supplies
    /// EntityName, PRIVERIOEntities, busy state and the download helpers.
    /// </summary>
    public class DeleteViewModel : CommonDeleteExportViewModel
    {
        /// <summary>
        /// Raised on the UI thread with the default mapping and entity type of a history entry, so
        /// a handler can build grid columns before rows arrive. OnDetail waits until a handler is
        /// attached.
        /// </summary>
        public event Action<MappingConfig, EntityType> PopulateColumnEvent;
        /// <summary>
        /// Records which search last filled the export grid, so SelectedIndex shows that grid only
        /// on the tab that matches its source.
        /// </summary>
        public enum ActiveTab
        {
            QuickBooksSearch,
            SearchByReferenceNo,
            FileDetails
        }
        /// <summary>
        /// Most visibilities start Collapsed. m_dataTabVisibility and m_idTextBoxVisibility are not
        /// set here, so they keep the enum default of Visible.
        /// </summary>
        public DeleteViewModel()
        {
            m_uploadedFilesGVVisibility = Visibility.Collapsed;
            m_exportGVVisibility = Visibility.Collapsed;
            m_errorTabVisibility = Visibility.Collapsed;
            m_successTabVisibility = Visibility.Collapsed;
            m_editButtonVisibility = Visibility.Collapsed;
            m_fileDetailsTabVisibility = Visibility.Collapsed;
            SearchCommand = new RelayCommand(OnSearchCommand);
            OpenFileCommand = new RelayCommand<string>(OnOpenFileCommand);
            DetailCommand = new RelayCommand<History>(OnDetail);
            DeleteCommand = new RelayCommand<List<PRIVERIOEntity>>(OnDeleteCommand);
            EditCommand = new RelayCommand(OnEditCommand);
            m_importHistories = new ObservableCollection<History>();
            m_errorFileData = new ObservableCollection<PRIVERIOEntity>();
            m_successFileData = new ObservableCollection<PRIVERIOEntity>();
            // Starts from the export entities, drops the excluded names, then adds the fixed extra
            // entries below.
            List<EntityMapping> entities = StaticData.StaticDataProvider.Instance.ExportEntities.ToEntityMapping();
            entities.RemoveAll(x => x.EntityName == Constants.EntityTaxCode ||
                                        x.EntityName == Constants.EntityCompanyPreferences ||
                                        x.EntityName == Constants.EntityTermsCode ||
                                        x.EntityName == Constants.EntityTaxAgingDetailReport ||
                                        x.EntityName == "ExcludedEntity");
            var itemEntity = new EntityItem(Constants.EntityItem);
            var itemGroupEntity = new EntityItem(Constants.EntityItemGroup);
            var bankTransactionEntity = new EntityItem(Constants.EntityBankTransaction);
            var attachmentEntity = new EntityItem(Constants.EntityAttachment);
            var otherEntity1 = new EntityItem("OtherEntity1");
            var otherEntity2 = new EntityItem("OtherEntity2");
            entities.Add(itemEntity.ToEntityMapping());
            entities.Add(itemGroupEntity.ToEntityMapping());
            entities.Add(bankTransactionEntity.ToEntityMapping());
            entities.Add(attachmentEntity.ToEntityMapping());
            entities.Add(otherEntity1.ToEntityMapping());
            entities.Add(otherEntity2.ToEntityMapping());
            // LINQ sorting is stable, so the second sort becomes the primary key: entries are
            // ordered by TxnOrList descending, and entries with equal TxnOrList stay in ascending
            // name order.
            AllEntities = new ObservableCollection<EntityMapping>(entities.OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));
            // A blank entry at index 0 gives the list an empty choice ahead of the sorted
            // entities.
            AllEntities.Insert(0, new EntityMapping() { EntityName = string.Empty, MappingName = string.Empty });
        }

        public ObservableCollection<History> ImportHistories
        {
            get { return m_importHistories; }
            set
            {
                Set(() => ImportHistories, ref m_importHistories, value);
            }
        }

        public ObservableCollection<PRIVERIOEntity> ErrorFileData
        {
            get { return m_errorFileData; }
            set
            {
                Set(() => ErrorFileData, ref m_errorFileData, value);
            }
        }
        public ObservableCollection<PRIVERIOEntity> SuccessFileData
        {
            get { return m_successFileData; }
            set
            {
                Set(() => SuccessFileData, ref m_successFileData, value);
            }
        }
        /// <summary>
        /// The setter maps the tab index to grid visibility before it stores the value, and it does
        /// so even when the value is unchanged. For example, 3 shows the export grid only when
        /// m_activeTab is SearchByReferenceNo. Values other than 0 to 4 change no visibility but
        /// are still stored.
        /// </summary>
        public int SelectedIndex
        {
            get { return m_selectedIndex; }
            set
            {
                if (value == 0)
                {
                    UploadedFilesGVVisibility = Visibility.Visible;
                    ExportGVVisibility = Visibility.Collapsed;
                }
                else if (value == 1)
                {
                    UploadedFilesGVVisibility = Visibility.Collapsed;
                    ExportGVVisibility = (m_activeTab == ActiveTab.QuickBooksSearch ? Visibility.Visible
                        : Visibility.Collapsed);
                }
                else if (value == 2)
                {
                    UploadedFilesGVVisibility = Visibility.Collapsed;
                    ExportGVVisibility = Visibility.Collapsed;
                }
                else if (value == 3)
                {
                    UploadedFilesGVVisibility = Visibility.Collapsed;
                    ExportGVVisibility = (m_activeTab == ActiveTab.SearchByReferenceNo ? Visibility.Visible
                        : Visibility.Collapsed);
                }
                else if (value == 4)
                {
                    UploadedFilesGVVisibility = Visibility.Collapsed;
                    ExportGVVisibility = (m_activeTab == ActiveTab.FileDetails ? Visibility.Visible
                        : Visibility.Collapsed);
                }
                Set(() => SelectedIndex, ref m_selectedIndex, value);
            }
        }

        public int ExportTabIndex
        {
            get { return m_exportTabIndex; }
            set
            {
                Set(() => ExportTabIndex, ref m_exportTabIndex, value);
            }
        }

        public int TotalProcessedCount
        {
            get { return m_totalProcessedCount; }
            set
            {
                Set(() => TotalProcessedCount, ref m_totalProcessedCount, value);
            }
        }


        public string FileName
        {
            get { return m_fileName; }
            set
            {
                Set(() => FileName, ref m_fileName, value);
            }
        }
        public string RefNo
        {
            get { return m_refNo; }
            set
            {
                Set(() => RefNo, ref m_refNo, value);
            }
        }
        public Visibility UploadedFilesGVVisibility
        {
            get { return m_uploadedFilesGVVisibility; }
            set { Set(() => UploadedFilesGVVisibility, ref m_uploadedFilesGVVisibility, value); }
        }
        public Visibility ExportGVVisibility
        {
            get { return m_exportGVVisibility; }
            set { Set(() => ExportGVVisibility, ref m_exportGVVisibility, value); }
        }
        public Visibility DataTabVisibility
        {
            get { return m_dataTabVisibility; }
            set
            {
                Set(() => DataTabVisibility, ref m_dataTabVisibility, value);
            }
        }
        public Visibility ErrorTabVisibility
        {
            get { return m_errorTabVisibility; }
            set { Set(() => ErrorTabVisibility, ref m_errorTabVisibility, value); }
        }
        public Visibility SuccessTabVisibility
        {
            get { return m_successTabVisibility; }
            set { Set(() => SuccessTabVisibility, ref m_successTabVisibility, value); }
        }
        public Visibility IdTextBoxVisibility
        {
            get { return m_idTextBoxVisibility; }
            set { Set(() => IdTextBoxVisibility, ref m_idTextBoxVisibility, value); }
        }
        public Visibility EditButtonVisibility
        {
            get { return m_editButtonVisibility; }
            set { Set(() => EditButtonVisibility, ref m_editButtonVisibility, value); }
        }

        public string FileDetailsCompany
        {
            get { return m_fileDetailsCompany; }
            set { Set(() => FileDetailsCompany, ref m_fileDetailsCompany, value); }
        }
        public string FileDetailsFile
        {
            get { return m_fileDetailsFile; }
            set { Set(() => FileDetailsFile, ref m_fileDetailsFile, value); }
        }
        public string FileDetailsEntity
        {
            get { return m_fileDetailsEntity; }
            set { Set(() => FileDetailsEntity, ref m_fileDetailsEntity, value); }
        }
        public Visibility FileDetailsTabVisibility
        {
            get { return m_fileDetailsTabVisibility; }
            set { Set(() => FileDetailsTabVisibility, ref m_fileDetailsTabVisibility, value); }
        }
        public ICommand SearchCommand
        {
            get;
            set;
        }
        public ICommand OpenFileCommand
        {
            get;
            private set;
        }
        public ICommand DetailCommand
        {
            get;
            private set;
        }
        public ICommand DeleteCommand
        {
            get;
            private set;
        }
        public ICommand EditCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Shows up to 100 DELETE or UPSSTORE history entries whose start date falls inside the
        /// selected range, both ends included, newest first. The work runs on a background task,
        /// and busy is cleared when it ends.
        /// </summary>
        private void OnSearchCommand()
        {
            SetBusy(true);
            ClearPRIVERIOEntitites();
            AsyncManager.RunTaskBackground(() =>
            {
                List<History> histories = ServiceFactory.HistoryManager.GetAll().Where(history =>
                    ((history.Action == HistoryAction.DELETE || history.Action == HistoryAction.UPSSTORE) && (history.StartTime.Date >= SelectedDateFrom && history.StartTime.Date <= SelectedDateTo))).OrderByDescending(x => x.StartTime).Take(100).ToList();
                // Serial numbers follow the newest-first order, so the most recent entry is 1.
                int serialNo = 1;
                histories.ForEach(history =>
                {
                    history.SerialNO = serialNo++;
                    // Keeps the last backslash segment, so "dir\sub\rows.csv" gives "rows.csv". A
                    // null File gives a null FileName.
                    history.FileName = history.File?.Split('\\').Last();
                });
                ImportHistories = new ObservableCollection<History>(histories);
                UploadedFilesGVVisibility = Visibility.Visible;
                ExportGVVisibility = Visibility.Collapsed;
                SetBusy(false);
             });
        }
        private void OnOpenFileCommand(string filePath)
        {
            FileHelper.OpenFile(filePath);
        }
        /// <summary>
        /// Shows a past job's successful rows in the file-details tab. ClearPreviousJob empties
        /// Job, so a later ProcessDelete does not delete that job's stored history data.
        /// </summary>
        public void OnDetail(History operationHistory)
        {
            SetBusy(true);
            Clear();
            ClearPreviousJob();
            AsyncManager.RunTaskBackground(() =>
            {
                // With no handler attached yet, the task sleeps one second and calls OnDetail
                // again. That call repeats SetBusy, Clear and ClearPreviousJob and starts a new
                // task, and this continues until a view subscribes.
                if (PopulateColumnEvent != null)
                {
                    EntityType entityType = operationHistory.Entity.ConvertToEntity();
                    MappingConfig mappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBService.QBSessionManager.Country, entityType)?.FirstOrDefault();
                    UIManager.RunTaskInUIBackground(() => PopulateColumnEvent(mappingConfig, entityType));
                }
                else
                {
                    System.Threading.Thread.Sleep(1000);
                    OnDetail(operationHistory);
                    return;
                }
                EntityName = operationHistory.Entity;
                RaisePropertyChanged(() => EntityName);
                List<PRIVERIOEntity> priverioEntities = null;
                // Stored data comes back as an untyped object and is cast element by element to
                // PRIVERIOEntity.
                object priverioEntitiesAsObject = ServiceFactory.HistoryManager.GetHistoryData(operationHistory.JobId);
                if (priverioEntitiesAsObject != null)
                    priverioEntities = (priverioEntitiesAsObject as System.Collections.IEnumerable).Cast<PRIVERIOEntity>().ToList();
                if (priverioEntities != null && priverioEntities.Count > 0)
                {
                    // Only rows with Success set are loaded here, while OnDeleteDetail loads every
                    // row.
                    PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>(priverioEntities.Where(x => x.Success));
                    FileName = operationHistory.FileName;
                    SuccessFileData.Clear();
                    ErrorFileData.Clear();
                }
                else
                    ClearPRIVERIOEntitites();
                FileDetailsTabVisibility = Visibility.Visible;
                // m_activeTab must be set before SelectedIndex = 4, because that setter reads it
                // to make the export grid visible.
                m_activeTab = ActiveTab.FileDetails;
                FileDetailsFile = operationHistory.File;
                FileDetailsEntity = operationHistory.Entity;
                // EntityName is cleared but kept in m_entityNameBackup. Delete, history and
                // confirmation code read EntityName ?? m_entityNameBackup, so they still know the
                // entity.
                m_entityNameBackup = EntityName;
                EntityName = null;
                SelectedIndex = 4;
                ExportTabIndex = 0;
                // The tab visibilities are set on the UI thread, and busy is cleared only after
                // they are applied.
                UIManager.RunTaskInUIBackground(() =>
                {
                    SuccessTabVisibility = Visibility.Collapsed;
                    ErrorTabVisibility = Visibility.Collapsed;
                    DataTabVisibility = Visibility.Visible;
                    SetBusy(false);
                });
            });
       }
        /// <summary>
        /// Rebuilds a finished job's result view from history. It creates a DeleteJob from the
        /// stored counts, with ProcessedCount equal to TotalCount, and assigns it to Job, so the
        /// next ProcessDelete removes this job's stored data first. Unlike OnDetail, it does not
        /// wait for a PopulateColumnEvent handler.
        /// </summary>
        public void OnDeleteDetail(History operationHistory)
        {
            SetBusy(true);
            Clear();
            AsyncManager.RunTaskBackground(() =>
            {
                if (PopulateColumnEvent != null)
                {
                    EntityType entityType = operationHistory.Entity.ConvertToEntity();
                    MappingConfig mappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBService.QBSessionManager.Country, entityType)?.FirstOrDefault();
                    UIManager.RunTaskInUIBackground(() => PopulateColumnEvent(mappingConfig, entityType));
                }
                var job = new DeleteService.PRIVERIO.DeleteJob
                {
                    JobId = operationHistory.JobId,
                    TotalCount = operationHistory.TotalCount,
                    SuccessCount = operationHistory.SuccessCount,
                    ErrorCount = operationHistory.ErrorCount,
                    ProcessedCount = operationHistory.TotalCount
                };
                Job = job;
                List<PRIVERIOEntity> priverioEntities = null;
                object priverioEntitiesAsObject = ServiceFactory.HistoryManager.GetHistoryData(operationHistory.JobId);
                if (priverioEntitiesAsObject != null)
                    priverioEntities = (priverioEntitiesAsObject as System.Collections.IEnumerable).Cast<PRIVERIOEntity>().ToList();
                // When no data is stored, the view stays as Clear left it. When the stored list is
                // empty, the entities are cleared.
                if (priverioEntities != null)
                {
                    EntityName = operationHistory.Entity;
                    DataTabVisibility = Visibility.Collapsed;
                    ExportGVVisibility = Visibility.Visible;
                    RaisePropertyChanged(() => EntityName);
                    if (priverioEntities != null && priverioEntities.Count > 0)
                    {
                        PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>(priverioEntities);
                        // Rows are split by the Success flag that UpdateHistory stored with them.
                        foreach (var entity in priverioEntities)
                        {
                            if (entity.Success)
                                SuccessFileData.Add(entity);
                            else
                                ErrorFileData.Add(entity);
                        }
                        TotalProcessedCount = priverioEntities.Count;
                        if (ErrorFileData.Count > 0)
                            ErrorTabVisibility = Visibility.Visible;
                        if (SuccessFileData.Count > 0)
                            SuccessTabVisibility = Visibility.Visible;
                        // The error tab has priority. With 3 errors and 5 successes the index
                        // becomes 1, with 0 errors and 5 successes it becomes 2, and with no rows
                        // in either list it keeps its value.
                        if (ErrorTabVisibility == Visibility.Visible)
                            ExportTabIndex = 1;
                        else if (SuccessTabVisibility == Visibility.Visible)
                            ExportTabIndex = 2;
                        FileDetailsTabVisibility = Visibility.Visible;
                        m_activeTab = ActiveTab.FileDetails;
                        FileDetailsFile = operationHistory.File;
                        FileDetailsEntity = operationHistory.Entity;
                        m_entityNameBackup = EntityName;
                        EntityName = null;
                        SelectedIndex = 4;
                        // Change notifications for values set on the background task are raised
                        // again on the UI thread so bindings refresh.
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
                        ClearPRIVERIOEntitites();
                }
                SetBusy(false);
            });
        }

        /// <summary>
        /// The confirmation text uses "Customers" only when the entity's metadata type is
        /// "Customer". Every other type gives "Vendors".
        /// </summary>
        public void OnDeleteCommand(List<PRIVERIOEntity> filteredPRIVERIOEntity)
        {
            string entityNameString = EntityMetaData.GetEntityType((EntityName ?? m_entityNameBackup).ConvertToEntity()) == "Customer" ? "Customers" : "Vendors";
            RadWindow.Confirm(string.Format(Dalteren.transactions.UI.WinUI.Properties.Resources.Do_You_Want_To_Delete, entityNameString), (x, y) =>
            {
                // Only an explicit true result deletes. Cancel, or closing with a null result,
                // does nothing.
                if (y.DialogResult == true)
                {
                    ProcessDelete(filteredPRIVERIOEntity);
                }
            });
        }
        /// <summary>
        /// Writes a STARTED record under the job's id with equal start and end times. UpdateHistory
        /// later fetches this record by the same id. Without a Job it writes nothing.
        /// </summary>
        private void AddHistory()
        {
            if (Job != null)
            {
                History history = new History
                {
                    Action = HistoryAction.DELETE,
                    EndTime = DateTime.Now,
                    StartTime = DateTime.Now,
                    JobStatus = JobStatus.STARTED.ToString(),
                    Entity = EntityName ?? m_entityNameBackup,
                    TotalCount = Job.TotalCount
                };
                if (!string.IsNullOrEmpty(FileName))
                    history.File = FileName;
                history.JobId = Job.JobId;
                ServiceFactory.HistoryManager.Create(history);
            } 
        }

        /// <summary>
        /// Overwrites the record from AddHistory with the job's final status and counts. It then
        /// stores UserMapping and the rows, with their Success flags, under the job id, and
        /// OnDetail and OnDeleteDetail read them back from there.
        /// </summary>
        private void UpdateHistory()
        {
            if (Job != null)
            {
                History history = ServiceFactory.HistoryManager.Get(Job.JobId);
                history.Action = HistoryAction.DELETE;
                history.EndTime = DateTime.Now;
                history.JobStatus = Job.Status.ToString();
                history.Entity = EntityName ?? m_entityNameBackup;
                history.TotalCount = Job.TotalCount;
                history.ErrorCount = Job.ErrorCount;
                history.SuccessCount = Job.SuccessCount;
                if (!string.IsNullOrEmpty(FileName))
                    history.File = FileName;
                history.JobId = Job.JobId;
                ServiceFactory.HistoryManager.Update(history);
                ServiceFactory.HistoryManager.CreateMappingConfig(history.JobId, UserMapping);
                ServiceFactory.HistoryManager.CreateData(history.JobId, priverioEntitiesToDelete);
            }
        }
       /// <summary>
       /// Deletes only the rows marked Selected. Setting m_isFetchingPart to false makes
       /// ActionCancelled stop this job instead of using the base cancel. When no row is selected,
       /// nothing beyond Clear happens.
       /// </summary>
       public void ProcessDelete(List<PRIVERIOEntity> filteredPRIVERIOEntity)
        {
            m_isFetchingPart = false;
            priverioEntitiesToDelete = filteredPRIVERIOEntity.Where(x => x.Selected).ToList();
            var m_deletedEntitiesDic = new Dictionary<string, PRIVERIOEntity>();
            Clear();
            if (priverioEntitiesToDelete.Count > 0)
            {
                // Rows with an empty id are never sent for deletion, and duplicate ids are sent
                // once. Every selected row still stays in priverioEntitiesToDelete and is matched
                // against the job result later.
                priverioEntitiesToDelete.ForEach(x =>
                {
                    if (!string.IsNullOrEmpty(x.Id) && !m_deletedEntitiesDic.ContainsKey(x.Id))
                        m_deletedEntitiesDic.Add(x.Id, x);
                });
                // A non-licensed subscription sends at most 50 of the distinct ids. For example,
                // with 120 distinct ids, 70 get no response and end up as error rows in
                // HandleJobCompleted.
                var idsToBeDeleted = ServiceFactory.LicenseService.GetSubscriptionInfo().Status == LicenseStatus.Licensed ?
                    m_deletedEntitiesDic.Keys.ToArray() :
                    m_deletedEntitiesDic.Keys.Take(50).ToArray();
                ShowBusy = true;
                var jobContext = new JobContext();
                // Debug logging in the job follows the main view model's DebugEnabled flag.
                var debugEnabled = ServiceLocator.Current.GetInstance<MainViewModel>().DebugEnabled;
                jobContext.LogLevel = debugEnabled ? LogLevel.Debug : LogLevel.Info;
                UIManager.MakeCurrentConnectionAlive();
                // The previous Job's stored history data is deleted in the background. The id is
                // copied first so the task does not read Job after it is replaced below.
                if (Job != null)
                {
                    var jobId = Job.JobId;
                    AsyncManager.RunTaskBackground(() => ServiceFactory.HistoryManager.DeleteHistoryData(jobId));
                }
                // A bill payment or statement row is deleted as the transaction that it created, as Show Transaction opens it.
                Job = DalteRen.DeleteService.Deleter.BulkDelete(
                    (EntityName ?? m_entityNameBackup).ConvertToEntity(), idsToBeDeleted, jobContext,
                    m_deletedEntitiesDic.Where(x => x.Value is BillPaymentEntity || x.Value is BankStatementEntity || x.Value is CreditCardStatementEntity).ToDictionary(x => x.Key, x => Constants.ConvertToEntity((object)x.Value)));
                // AddHistory reads Job, so it must run after the new job is assigned.
                AddHistory();
                RefNo = string.Format(Dalteren.transactions.UI.WinUI.Properties.Resources.ReferenceNo, Job.JobId);
                UpdateProcessDetails(Job.TotalCount, Job.ProcessedCount);
                // The handler is subscribed before polling starts so no notification is missed.
                // HandleJobCompleted unsubscribes it.
                Platform.PollingService.Instance.Subscribers += HandleNotification;
                Platform.PollingService.Instance.Poll(Job.JobId, JobType.DELETE);
            }
        }
        /// <summary>
        /// Only the status "COMPLETED" finishes the job. Every other status just refreshes the
        /// progress text and value.
        /// </summary>
        private void HandleNotification(object sender, Dalteren.Platform.JobEventArgs e)
        {
            var job = (DeleteService.PRIVERIO.DeleteJob)e.Job;
            if (e.Status == "COMPLETED")
                HandleJobCompleted(job, false);
            else
                UpdateProcessDetails(job.TotalCount, job.ProcessedCount);
        }
        /// <summary>
        /// Responses are read from the Job property, and counts from the job argument. A row with
        /// an empty Id makes TryGetValue throw, the exception is ignored, and the row becomes an
        /// error. Rows with the same id each receive the same response. A response that is neither
        /// SUCCESS nor ERROR leaves its row out of both lists.
        /// </summary>
        private void HandleJobCompleted(DeleteService.PRIVERIO.DeleteJob job, bool userStopped)
        {
            UpdateProcessDetails(job.TotalCount, job.ProcessedCount);
            Platform.PollingService.Instance.Subscribers -= HandleNotification;
            var responses = Job.JobResult;
            foreach (var entity in priverioEntitiesToDelete)
            {
                ResponseStatus response = null;
                try
                {
                    responses.TryGetValue(entity.Id, out response);
                }
                catch (Exception)
                {
                    // ignored
                }
                // A missing response marks the row as an error. When the user stopped the job, it
                // also counts toward ErrorCount and gets the Cancelled message.
                if (response == null)
                {
                    entity.Error = true;
                    if (userStopped)
                    {
                        job.ErrorCount++;
                        entity.ErrorMessage = new ErrorMessage(Properties.Resources.Cancelled);
                    }
                    entity.Success = false;
                    ErrorFileData.Add(entity);
                }
                else if (response.Status == JobStatus.SUCCESS)
                {
                    entity.Success = true;
                    SuccessFileData.Add(entity);
                }
                else if (response.Status == JobStatus.ERROR)
                {
                    entity.Success = false;
                  // Only the first execution error's message is shown. A null or empty
                  // ExecutionErrors list gives a null message.
                  entity.ErrorMessage = new ErrorMessage(response.ExecutionErrors?.FirstOrDefault()?.Message);
                    ErrorFileData.Add(entity);
                }
            }
            // History must be updated before ClearProcessDetails and after the rows are
            // classified. UpdateHistory stores priverioEntitiesToDelete with the Success flags just
            // set, and OnDeleteDetail later rebuilds the success and error tabs from those flags.
            UpdateHistory();
            TotalProcessedCount = job.ProcessedCount;
            if (ErrorFileData.Count > 0)
                ErrorTabVisibility = Visibility.Visible;
            if (SuccessFileData.Count > 0)
                SuccessTabVisibility = Visibility.Visible;
            if (ErrorTabVisibility == Visibility.Visible)
                ExportTabIndex = 1;
            else if (SuccessTabVisibility == Visibility.Visible)
                ExportTabIndex = 2;
            // The data tab is hidden so the success and error tabs shown above take its place.
            DataTabVisibility = Visibility.Collapsed;
            UIManager.RunTaskInUIBackground(() => {
                RaisePropertyChanged(() => SuccessFileData);
                RaisePropertyChanged(() => ErrorFileData);
                RaisePropertyChanged(() => UploadedFilesGVVisibility);
                RaisePropertyChanged(() => ExportGVVisibility);
                RaisePropertyChanged(() => DataTabVisibility);
                RaisePropertyChanged(() => SelectedIndex);
                RaisePropertyChanged(() => ExportTabIndex);
                RaisePropertyChanged(() => FileName);
            });
            // Busy and progress are cleared only after the results and history are in place.
            ShowBusy = false;
            ClearProcessDetails();
        }
        /// <summary>
        /// The percentage is processed times 100 divided by total, so 30 of 120 gives 25. When
        /// processed is 0, the progress value is left unchanged and only the message is updated.
        /// </summary>
        public void UpdateProcessDetails(double total, double processed)
        {
            SyncMessage = string.Format(Dalteren.transactions.UI.WinUI.Properties.Resources.SyncMessageFormatDelete, processed, total);
            if (processed != 0)
                SyncProgressValue = Convert.ToDecimal(processed * 100 / total);
        }

        /// <summary>
        /// While rows are still being fetched, the base cancel runs. Otherwise the job and its
        /// polling are stopped, and the job is completed with userStopped set, so rows without a
        /// response show Cancelled.
        /// </summary>
        public void ActionCancelled()
        {
            if (m_isFetchingPart)
            {
                base.ActionCancelled();
                return;
            }
            if (Job != null)
            {
                DalteRen.DeleteService.Deleter.StopDelete(Job.JobId);
                Platform.PollingService.Instance.StopPoll(Job.JobId);
                HandleJobCompleted(Job, true);
            }
            ShowBusy = false;
            ClearProcessDetails();
        }
        /// <summary>
        /// The first element of the control list is taken as the grid. SelectedFileFormat is parsed
        /// case-insensitively. In the file-details view EntityName is null, so the mapping is
        /// loaded for FileDetailsEntity.
        /// </summary>
        protected override void OnDownloadCommand(object controls)
        {
            var gridView = (controls as List<object>)[0] as RadGridView;
            var fileFormat = (FileFormat)Enum.Parse(typeof(FileFormat), SelectedFileFormat, true);
            var selectedEntity = EntityName ?? FileDetailsEntity;
            if (!string.IsNullOrEmpty(selectedEntity))
                MappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBService.QBSessionManager.Country, selectedEntity.ConvertToEntity())?.FirstOrDefault();
            DownloadSelectedRows(gridView, null, fileFormat);
        }
        /// <summary>
        /// The base selection logic runs only when the entity differs from m_OldEntityName.
        /// </summary>
        public override void OnEntitySelectedCommand()
        {
            if (m_OldEntityName != EntityName)
                base.OnEntitySelectedCommand();
        }
        /// <summary>
        /// Runs only when the license check returns true. It then marks the grid as coming from a
        /// search, so SelectedIndex 1 shows it, hides file details and resets the count.
        /// </summary>
        public override void PopulateExportGridView(Action doAction)
        {
            if (ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.DELETE))
            {
                base.PopulateExportGridView(doAction);
                FileDetailsTabVisibility = Visibility.Collapsed;
                m_activeTab = ActiveTab.QuickBooksSearch;
                ExportGVVisibility = Visibility.Visible;
                PriverioEntitiesCount = null;
            }
        }
        /// <summary>
        /// Same as PopulateExportGridView, but it marks the grid as coming from the
        /// reference-number search, so SelectedIndex 3 shows it.
        /// </summary>
        public override void PopulateExportGridViewForRefNoSearch(Action doAction)
        {
            if (ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.DELETE))
            {
                base.PopulateExportGridViewForRefNoSearch(doAction);
                FileDetailsTabVisibility = Visibility.Collapsed;
                m_activeTab = ActiveTab.SearchByReferenceNo;
                ExportGVVisibility = Visibility.Visible;
                PriverioEntitiesCount = null;
            }
        }
        /// <summary>
        /// Resets the result tabs and text. It does not touch PRIVERIOEntities or Job.
        /// </summary>
        private void Clear()
        {
            FileName = RefNo = string.Empty;
            SuccessFileData.Clear();
            ErrorFileData.Clear();
            SuccessTabVisibility = ErrorTabVisibility = Visibility.Collapsed;
        }
        public void ClearPreviousJob()
        {
            Job = null;
        }
        /// <summary>
        /// The id box and the edit button always show opposite states.
        /// </summary>
        public void SetIdSearchControlsVisibility(bool makeIdTextBoxVisible)
        {
            IdTextBoxVisibility = makeIdTextBoxVisible ? Visibility.Visible : Visibility.Collapsed;
            EditButtonVisibility = makeIdTextBoxVisible ? Visibility.Collapsed : Visibility.Visible;
        }

        private void OnEditCommand()
        {
            SetIdSearchControlsVisibility(true);
        }
        #region Private Members
        private ObservableCollection<History> m_importHistories;
        private ObservableCollection<PRIVERIOEntity> m_errorFileData;
        private ObservableCollection<PRIVERIOEntity> m_successFileData;
        /// <summary>
        /// The selected rows of the last ProcessDelete, including rows with empty or repeated ids.
        /// HandleJobCompleted classifies them and UpdateHistory stores them.
        /// </summary>
        private List<PRIVERIOEntity> priverioEntitiesToDelete;
        private int m_selectedIndex;
        private int m_exportTabIndex;
        private int m_totalProcessedCount;
        private string m_fileName;
        private string m_refNo;
        private Visibility m_uploadedFilesGVVisibility;
        private Visibility m_exportGVVisibility;
        private Visibility m_dataTabVisibility;
        private Visibility m_errorTabVisibility;
        private Visibility m_successTabVisibility;
        private Visibility m_idTextBoxVisibility;
        private Visibility m_editButtonVisibility;
        private Visibility m_fileDetailsTabVisibility;
        private ActiveTab m_activeTab = ActiveTab.QuickBooksSearch;
        private string m_fileDetailsCompany;
        private string m_fileDetailsFile;
        private string m_fileDetailsEntity;
        /// <summary>
        /// Entity name kept while EntityName is null in the file-details view.
        /// </summary>
        private string m_entityNameBackup;
        private DeleteService.PRIVERIO.DeleteJob m_job;
        /// <summary>
        /// A plain property without change notification. It holds the running job, or the one
        /// rebuilt by OnDeleteDetail.
        /// </summary>
        public DeleteService.PRIVERIO.DeleteJob Job
        {
            get { return m_job; }
            set { m_job = value; }
        }
        #endregion
    }
}
