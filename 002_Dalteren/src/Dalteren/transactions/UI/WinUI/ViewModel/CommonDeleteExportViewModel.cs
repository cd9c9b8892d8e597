/*
 * Lets the user pick an entity type, builds a query filter from either a date range with filter
 * rows or a list of reference numbers, starts a bulk export job, and loads the fetched records
 * into a bound collection for a grid. The date path runs PopulateExportGridView, GetQBQueryFilter,
 * Exporter.BulkExport and then HandleNotification when polling reports progress. The
 * reference-number path runs ExportForRefNoSearch in batches of 50, and its handler starts the
 * next batch until the pending list is empty. Both handlers attach to
 * PollingService.Instance.Subscribers and detach on COMPLETED, and m_jobId always holds the latest
 * job so ActionCancelled can stop it. Unlicensed subscriptions see at most 50 rows.
 */
using PRIVERIO = Dalteren.PRIVERIO;
using ExportService.Filters;
using DalteRen.ExportService;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Platform;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Abstract base for export-driven screens; derived classes can override the populate,
    /// download, entity-selection and UserMapping members marked virtual.
    /// </summary>
    public abstract class CommonDeleteExportViewModel : ViewModelBaseEx
    {
        #region Member Variables

        /// <summary>
        /// Maps the displayed payment choice to the value placed in TxnFilter.PaidStatus, with "not
        /// paid" mapping to the None resource; a choice outside these three keys makes the lookup
        /// in GetQBQueryFilter throw KeyNotFoundException.
        /// </summary>
        Dictionary<string, string> m_paidStatusDict = new Dictionary<string, string>() { { Properties.Resources.AnyPaidStatus, Properties.Resources.AnyPaidStatus }, { Properties.Resources.NotPaid, Properties.Resources.None }, { Properties.Resources.FullyPaid, Properties.Resources.FullyPaidValue } };

        private string m_entityName;

        /// <summary>
        /// Holds the entity name that was current before the latest EntityName assignment;
        /// OnEntitySelectedCommand then brings it level with the current name.
        /// </summary>
        protected string m_OldEntityName;

        /// <summary>
        /// Its FilterEntityCollection supplies the filter rows that GetQBQueryFilter matches by
        /// their Entity label.
        /// </summary>
        private FilterViewModel m_filterViewModel = new FilterViewModel();

        private DateTime? selectedDateFrom;

        private DateTime? selectedDateTo;

        private ObservableCollection<string> m_dateTypes;

        private string m_selectedFileFormat;

        private string m_selectedDateType;

        private string m_selectedDuration;

        /// <summary>
        /// Id of the most recent export job, overwritten by every batch of a reference-number
        /// search; ActionCancelled uses it to stop polling and the export, and does not clear it
        /// afterwards.
        /// </summary>
        private string m_jobId;

        /// <summary>
        /// Raw text typed by the user, split into separate numbers when a reference-number search
        /// starts.
        /// </summary>
        private string m_refNos;

        private decimal syncProgressValue;

        private ObservableCollection<PRIVERIOEntity> m_priverioEntities;

        private int? m_priverioEntitiesCount;

        /// <summary>
        /// Passed to every BulkExport call; its Type is set from the mapping's source system just
        /// before each export.
        /// </summary>
        protected ExportService.ExportSettings m_exportSettings;

        #endregion

        public CommonDeleteExportViewModel()
        {
            // LINQ sorting is stable, so the later OrderByDescending groups entries by TxnOrList
            // in descending order while keeping the name order from the first sort inside each
            // group.
            AllEntities = new ObservableCollection<EntityMapping>(StaticDataProvider.Instance.ExportEntities.ToEntityMapping().OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));

            // The blank entry at index 0 stands for "nothing selected"; assigning "" below goes
            // through the setter, which leaves DateTypes empty and SelectedDateType empty.
            AllEntities.Insert(0, new EntityMapping { EntityName = string.Empty, MappingName = string.Empty });
            EntityName = "";

            // These defaults match what OnSelectedDurationCommand computes for Last30days: from
            // today minus 30 days up to today.
            SelectedFileFormat = Properties.Resources.QBDT;
            SelectedDuration = Properties.Resources.Last30days;
            SelectedDateTo = DateTime.Today;
            SelectedDateFrom = DateTime.Today.AddDays(-30);

            // The download command expects its parameter to be a List<object> whose first element
            // is the grid to export.
            DownloadCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(OnDownloadCommand);
            SelectedDurationCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnSelectedDurationCommand);
            EntitySelectedCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnEntitySelectedCommand);

            m_priverioEntities = new ObservableCollection<PRIVERIOEntity>();
            // Default settings used by every export unless a derived class or binding changes
            // them.
            ExportSettings = new ExportService.ExportSettings() { DateFormat = Constants.DEFAULT_DATE_CONFIG, CustomerAccountNumber = false, VendorAccountNumber = false, EnableMultiLine = true, ShowAccountNumber = true };
        }

        #region Public Properties
        public ICommand DownloadCommand { get; private set; }

        public ICommand SelectedDurationCommand { get; private set; }

        public ICommand EntitySelectedCommand { get; private set; }

        public string StateId { get; set; }

        public ObservableCollection<EntityMapping> AllEntities { get; set; }

        public ObservableCollection<PRIVERIOEntity> PRIVERIOEntities
        {
            get
            {
                return m_priverioEntities;
            }

            set
            {
                Set(() => PRIVERIOEntities, ref m_priverioEntities, value);
            }
        }

        public int? PriverioEntitiesCount
        {
            get
            {
                return m_priverioEntitiesCount;
            }

            set
            {
                Set(() => PriverioEntitiesCount, ref m_priverioEntitiesCount, value);
            }
        }

        public string SelectedFileFormat
        {
            get
            {
                return m_selectedFileFormat;
            }

            set
            {
                Set(() => SelectedFileFormat, ref m_selectedFileFormat, value);
            }
        }

        public string SelectedDateType
        {
            get
            {
                return m_selectedDateType;
            }
            set
            {
                Set(() => SelectedDateType, ref m_selectedDateType, value);
            }
        }

        public string SelectedDuration
        {
            get
            {
                return m_selectedDuration;
            }

            set
            {
                Set(() => SelectedDuration, ref m_selectedDuration, value);
            }
        }

        public ObservableCollection<string> DateTypes
        {
            get
            {
                return m_dateTypes;
            }
            set
            {
                Set(() => DateTypes, ref m_dateTypes, value);
            }
        }

        public FilterViewModel FilterViewModel
        {
            get
            {
                return m_filterViewModel;
            }
            set
            {
                Set(() => FilterViewModel, ref m_filterViewModel, value);
            }
        }

        public DateTime? SelectedDateFrom
        {
            get
            {
                return selectedDateFrom;
            }
            set
            {
                Set(() => SelectedDateFrom, ref selectedDateFrom, value);
            }
        }

        public DateTime? SelectedDateTo
        {
            get
            {
                return selectedDateTo;
            }
            set
            {
                Set(() => SelectedDateTo, ref selectedDateTo, value);
            }
        }

        /// <summary>
        /// Sends the new name to FilterViewModel through the messenger even when it equals the
        /// current one, then rebuilds the date choices before storing the value. For a name that
        /// ConvertToEntity maps to Invoice, DateTypes becomes TransactionDate and ModifiedDate,
        /// with TransactionDate selected.
        /// </summary>
        public string EntityName
        {
            get
            {
                return m_entityName;
            }
            set
            {
                MessengerInstance.Send<string, FilterViewModel>(value);

                if (!string.IsNullOrEmpty(value))
                {
                    DateTypes = GetDateTypes(value);

                    SelectedDateType = Dalteren.transactions.UI.WinUI.Properties.Resources.TransactionDate;
                }
                else
                {
                    DateTypes = new ObservableCollection<string>();

                    SelectedDateType = string.Empty;
                }

                // Captured before Set so that it holds the name being replaced, not the new one.
                m_OldEntityName = m_entityName;

                Set(() => EntityName, ref m_entityName, value);
            }
        }

        public ExportService.ExportSettings ExportSettings
        {
            get
            {
                return m_exportSettings;
            }
            set
            {
                Set(() => ExportSettings, ref m_exportSettings, value);
            }
        }

        /// <summary>
        /// Recomputed on every read with no caching; only a null EntityName returns null, while an
        /// empty name still goes through ConvertToEntity and the mapping lookup.
        /// </summary>
        public virtual MappingConfig UserMapping
        {
            get
            {
                if (EntityName != null)
                    return UI.WinUI.Manager.DefaultMappingManager.GetDefaultMappingWithCustomFields(QBService.QBSessionManager.Country, Constants.ConvertToEntity(EntityName)).FirstOrDefault();
                return null;
            }
        }

        public decimal SyncProgressValue
        {
            get
            {
                return syncProgressValue;
            }
            set
            {
                Set(() => SyncProgressValue, ref syncProgressValue, value);
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Set to true when either populate method starts; it is protected so derived classes can
        /// read it.
        /// </summary>
        protected bool m_isFetchingPart = false;
        private string m_previousSourceSystem;

        #endregion
        #region Public Action Methods
        public string PreviousSourceSystem
        {
            get
            {
                return m_previousSourceSystem;
            }
            set
            {
                Set(() => PreviousSourceSystem, ref m_previousSourceSystem, value);
            }
        }

        public string ReferenceNos
        {
            get
            {
                return m_refNos;
            }
            set
            {
                Set(() => ReferenceNos, ref m_refNos, value);
            }
        }

        /// <summary>
        /// Does its work inside a task queued with AsyncManager.RunTaskBackground, so the caller
        /// returns at once. The filter is built first, which also replaces null dates, and the
        /// export settings are updated before BulkExport starts the job.
        /// </summary>
        public virtual void PopulateExportGridView(Action doAction)
        {
            m_isFetchingPart = true;
            AsyncManager.RunTaskBackground(2000, () =>
            {
                string stateid = StateId;
                PRIVERIO.EntityType entity = Constants.ConvertToEntity(EntityName);
                QBQueryFilter filter = GetQBQueryFilter(entity);
                UIManager.MakeCurrentConnectionAlive();
                ExportSettings.Type = UserMapping.SourceSystem;
                // The job id is stored before subscribing and polling, so a cancel made while
                // polling can find the job to stop.
                m_jobId = Exporter.BulkExport(entity, filter, ExportSettings);
                // The handler is attached before Poll starts, so notifications raised by polling
                // reach it; HandleNotification detaches itself on COMPLETED.
                PollingService.Instance.Subscribers += HandleNotification;
                PollingService.Instance.Poll(m_jobId, PRIVERIO.JobType.EXPORT);
                // doAction runs on the background task after Poll returns, not after the results
                // reach the grid.
                if (doAction != null)
                    doAction();
            });
        }

        /// <summary>
        /// Reference numbers not yet exported; ExportForRefNoSearch removes them 50 at a time until
        /// the list is empty.
        /// </summary>
        private List<string> m_referenceNosList = null;

        /// <summary>
        /// Starts a reference-number search: clears the accumulator that collects rows across
        /// batches, splits the text, then exports the first batch. ReferenceNos must not be null,
        /// or Split throws.
        /// </summary>
        public virtual void PopulateExportGridViewForRefNoSearch(Action doAction)
        {
            m_isFetchingPart = true;
            AsyncManager.RunTaskBackground(2000, () =>
            {
                m_temPRIVERIOEntities = new List<PRIVERIOEntity>();
                // Splits on tab, newline, space and comma, dropping empty pieces. "A1, A2\r\nA3"
                // gives "A1", "A2\r" and "A3", and Trim removes the leftover "\r", so the result
                // is A1, A2, A3.
                m_referenceNosList = ReferenceNos.Split(new string[] { "\t", "\n", " ", "," }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();

                ExportForRefNoSearch();
                if (doAction != null)
                    doAction();
            });
        }

        /// <summary>
        /// Exports the next batch of up to 50 numbers. With 120 numbers the batches are 50, 50 and
        /// 20; Math.Min keeps RemoveRange from throwing when fewer than 50 remain. The handler is
        /// attached again for each batch and detaches itself when that batch completes.
        /// </summary>
        private void ExportForRefNoSearch()
        {
            List<string> curRefNoList = m_referenceNosList.Take(50).ToList();
            m_referenceNosList.RemoveRange(0, Math.Min(50, m_referenceNosList.Count));

            string stateid = StateId;
            PRIVERIO.EntityType entity = Constants.ConvertToEntity(EntityName);
            QBQueryFilter filter = GetQBQueryFilterForRefNoSearch(entity, curRefNoList);
            UIManager.MakeCurrentConnectionAlive();
            ExportSettings.Type = UserMapping.SourceSystem;
            m_jobId = Exporter.BulkExport(entity, filter, ExportSettings);
            PollingService.Instance.Subscribers += HandleNotificationForRefNoSearch;
            PollingService.Instance.Poll(m_jobId, PRIVERIO.JobType.EXPORT);
        }

        /// <summary>
        /// Requires controls to be a List&lt;object&gt; with a RadGridView first. Enum.Parse
        /// ignores case but throws if SelectedFileFormat names no FileFormat member; MappingConfig
        /// is set from UserMapping before Download so the download uses the current entity's
        /// mapping.
        /// </summary>
        protected virtual void OnDownloadCommand(object controls)
        {
            var controlList = controls as List<Object>;
            RadGridView gridView = controlList[0] as RadGridView;

            FileFormat fileFormat = (FileFormat)Enum.Parse(typeof(FileFormat), SelectedFileFormat, true);
            MappingConfig = UserMapping;
            Download(gridView, null, fileFormat);
        }

        /// <summary>
        /// After this call m_OldEntityName equals EntityName, so code comparing the two sees no
        /// pending change.
        /// </summary>
        public virtual void OnEntitySelectedCommand()
        {
            if (m_OldEntityName != EntityName)
                m_OldEntityName = EntityName;
        }

        public void ClearProcessDetails()
        {
            SyncMessage = string.Empty;
        }

        /// <summary>
        /// Detaches both handlers, since it cannot tell which search is running; removing a handler
        /// that is not attached leaves the event unchanged. The job is stopped only when an id
        /// exists, then the busy state and message are cleared.
        /// </summary>
        public void ActionCancelled()
        {
            PollingService.Instance.Subscribers -= HandleNotification;
            PollingService.Instance.Subscribers -= HandleNotificationForRefNoSearch;
            if (!string.IsNullOrEmpty(m_jobId))
            {
                PollingService.Instance.StopPoll(m_jobId);
                Exporter.StopExport(m_jobId);
            }

            ShowBusy = false;
            ClearProcessDetails();
        }

        /// <summary>
        /// A count of 0 shows the Searching text; 250 puts 250 into the export progress format.
        /// </summary>
        public void UpdateProcessDetailsExport(int processedRowsCount)
        {
            SyncMessage = processedRowsCount == 0 ? Properties.Resources.Searching : string.Format(Dalteren.transactions.UI.WinUI.Properties.Resources.SyncMessageFormatExport, processedRowsCount);
        }
        #endregion
        #region DataGrid Action Related method
        /// <summary>
        /// Compares Status with "COMPLETED" exactly; every other status only refreshes the progress
        /// message. On completion it detaches itself, fetches results on a background task, numbers
        /// and selects them, and then switches to the UI thread to fill the grid and report any job
        /// error.
        /// </summary>
        private void HandleNotification(object sender, JobEventArgs e)
        {
            if (e.Status == "COMPLETED")
            {
                UpdateProcessDetailsExport(e.Job.ProcessedRowsCount);
                PollingService.Instance.Subscribers -= HandleNotification;

                AsyncManager.RunTaskBackground(100, () =>
                {
                    var info = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    // Licensed users get every result; otherwise only the first 50 are kept, so
                    // 130 results show rows 1 to 50.
                    var entities = info.Status == LicenseStatus.Licensed ? Exporter.FetchResults(e.Job.JobId) : Exporter.FetchResults(e.Job.JobId).Take(50).ToList();

                    if (entities != null && entities.Count > 0)
                    {
                        // Row numbers start at 1 and follow result order, and every row starts out
                        // selected.
                        int rowNumber = 1;
                        entities.ForEach(x => { x.RowNumber = (rowNumber++).ToString(); x.Selected = true; });
                    }

                    RunTaskInUIBackground(() =>
                    {
                        if (entities != null && entities.Count > 0)
                            PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>(entities);
                        else
                            ClearPRIVERIOEntitites();

                        // When the grid is cleared, the count is 0, not the previous collection's.
                        PriverioEntitiesCount = (entities != null && entities.Count > 0) ? PRIVERIOEntities.Count : 0;
                        ShowBusy = false;
                        ClearProcessDetails();

                        // The as-cast yields null for other job types, and ?. then leaves the
                        // message null, so no popup appears.
                        var exportJob = e.Job as DeleteService.PRIVERIO.ExportJob;
                        var errorMssage = exportJob?.ErrorMessage;
                        if (!string.IsNullOrEmpty(errorMssage))
                        {
                            UIManager.ShowPopupAlert(
                                Properties.Resources.Error,
                                errorMssage,
                                action: null, hideActionContent: null);
                        }
                    });
                });
            }
            else
            {
                UpdateProcessDetailsExport(e.Job.ProcessedRowsCount);
            }
        }

        /// <summary>
        /// Collects rows from every batch of one reference-number search; it is replaced with a new
        /// list when a new search starts.
        /// </summary>
        private List<PRIVERIOEntity> m_temPRIVERIOEntities = null;

        /// <summary>
        /// On COMPLETED it detaches itself, appends the batch's results and, while numbers remain,
        /// starts the next batch and returns with the busy state still shown. Only after the last
        /// batch does it apply the licence cap, number the rows and update the grid.
        /// </summary>
        private void HandleNotificationForRefNoSearch(object sender, JobEventArgs e)
        {
            if (e.Status == "COMPLETED")
            {
                PollingService.Instance.Subscribers -= HandleNotificationForRefNoSearch;

                AsyncManager.RunTaskBackground(100, () =>
                {
                    var listOfPRIVERIOEntities = Exporter.FetchResults(e.Job.JobId);
                    if (listOfPRIVERIOEntities != null && listOfPRIVERIOEntities.Count > 0)
                        m_temPRIVERIOEntities.AddRange(listOfPRIVERIOEntities);

                    // This return skips the grid update, so intermediate batches never replace the
                    // displayed rows.
                    if (m_referenceNosList.Count > 0)
                    {
                        ExportForRefNoSearch();
                        return;
                    }

                    var info = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    // When licensed, entities is the accumulator list itself, so numbering changes
                    // its items directly; otherwise it is a new list holding the first 50.
                    var entities = info.Status == LicenseStatus.Licensed ? m_temPRIVERIOEntities : m_temPRIVERIOEntities.Take(50).ToList();

                    if (entities != null && entities.Count > 0)
                    {
                        int rowNumber = 1;
                        entities.ForEach(x => { x.RowNumber = (rowNumber++).ToString(); x.Selected = true; });
                    }

                    RunTaskInUIBackground(() =>
                    {
                        // The trial-limit popup appears for every unlicensed search, whether or
                        // not any rows were found.
                        if (info.Status != LicenseStatus.Licensed)
                            UIManager.ShowPopupAlert(
                                            Properties.Resources.TrialLimits,
                                            Properties.Resources.DeleteTrialLimit,
                                            action: null, hideActionContent: null);

                        if (entities != null && entities.Count > 0)
                            PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>(entities);
                        else
                            ClearPRIVERIOEntitites();

                        PriverioEntitiesCount = (entities != null && entities.Count > 0) ? PRIVERIOEntities.Count : 0;
                        ShowBusy = false;
                        ClearProcessDetails();
                    });
                });
            }

            // Runs for every notification, completed or not; the count is the rows gathered so far
            // and may not yet include the batch that just completed, since that batch is appended
            // on the background task.
            UpdateProcessDetailsExport(m_temPRIVERIOEntities.Count);
        }

        private void ClearPage()
        {
            ClearPRIVERIOEntitites();
        }

        /// <summary>
        /// Assigns a new empty collection instead of clearing the old one, so the PRIVERIOEntities
        /// change notification fires and bindings pick up the new instance.
        /// </summary>
        public void ClearPRIVERIOEntitites()
        {
            AsyncManager.RunTaskBackground(10, () =>
            {
                PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>();
            });
        }

        #endregion

        #region Private/Protected Methods
        /// <summary>
        /// Always sets the end date to today, then moves the start back by the chosen span.
        /// AddMonths and AddYears clamp the day, so a 31st moved back into a 30-day month lands on
        /// the 30th. A duration that matches none of these leaves the start date unchanged.
        /// </summary>
        public void OnSelectedDurationCommand()
        {
            SelectedDateTo = DateTime.Today;
            if (SelectedDuration == Dalteren.transactions.UI.WinUI.Properties.Resources.Today)
                SelectedDateFrom = DateTime.Today;
            else if (SelectedDuration == Dalteren.transactions.UI.WinUI.Properties.Resources.Yesterday)
                SelectedDateFrom = DateTime.Today.AddDays(-1);
            else if (SelectedDuration == Dalteren.transactions.UI.WinUI.Properties.Resources.Last7days)
                SelectedDateFrom = DateTime.Today.AddDays(-7);
            else if (SelectedDuration == Dalteren.transactions.UI.WinUI.Properties.Resources.Last30days)
                SelectedDateFrom = DateTime.Today.AddDays(-30);
            else if (SelectedDuration == Dalteren.transactions.UI.WinUI.Properties.Resources.Last3Months)
                SelectedDateFrom = DateTime.Today.AddMonths(-3);
            else if (SelectedDuration == Dalteren.transactions.UI.WinUI.Properties.Resources.Last6Months)
                SelectedDateFrom = DateTime.Today.AddMonths(-6);
            else if (SelectedDuration == Dalteren.transactions.UI.WinUI.Properties.Resources.LastYear)
                SelectedDateFrom = DateTime.Today.AddYears(-1);
            else if (SelectedDuration == Dalteren.transactions.UI.WinUI.Properties.Resources.AnyTime)
            {
                // Both ends become DateTime.MinValue, the same value GetQBQueryFilter uses for a
                // null date.
                SelectedDateTo = DateTime.MinValue;
                SelectedDateFrom = DateTime.MinValue;
            }
        }

        /// <summary>
        /// TransactionDate is always first; ModifiedDate is added only for the transaction types
        /// listed. BankStatement, CreditCardStatement and TransferInventory are absent, so for them
        /// only TransactionDate is offered, and GetQBQueryFilter then uses the transaction date
        /// range.
        /// </summary>
        private ObservableCollection<string> GetDateTypes(string entity)
        {
            PRIVERIO.EntityType entityType = Constants.ConvertToEntity(entity);
            ObservableCollection<string> result = new ObservableCollection<string>();
            result.Add(Dalteren.transactions.UI.WinUI.Properties.Resources.TransactionDate);

            switch (entityType)
            {
                case PRIVERIO.EntityType.Invoice:
                case PRIVERIO.EntityType.SalesReceipt:
                case PRIVERIO.EntityType.ReceivePayment:
                case PRIVERIO.EntityType.Bill:
                case PRIVERIO.EntityType.Deposit:
                case PRIVERIO.EntityType.JournalEntry:
                case PRIVERIO.EntityType.Check:
                case PRIVERIO.EntityType.Charge:
                case PRIVERIO.EntityType.BillPayment:
                case PRIVERIO.EntityType.CreditCardCharge:
                case PRIVERIO.EntityType.CreditCardCredit:
                case PRIVERIO.EntityType.CreditMemo:
                case PRIVERIO.EntityType.Estimate:
                case PRIVERIO.EntityType.PurchaseOrder:
                case PRIVERIO.EntityType.SalesOrder:
                case PRIVERIO.EntityType.VendorCredit:
                case PRIVERIO.EntityType.TimeTracking:
                case PRIVERIO.EntityType.InventoryAdjustment:
                case PRIVERIO.EntityType.ItemReceipt:
                case PRIVERIO.EntityType.Transfer:
                case PRIVERIO.EntityType.VehicleMileage:
                case PRIVERIO.EntityType.BillPaymentCheck:
                case PRIVERIO.EntityType.BillPaymentCreditCard:
                case PRIVERIO.EntityType.BuildAssembly:
                    result.Add(Dalteren.transactions.UI.WinUI.Properties.Resources.ModifiedDate);
                    break;
                default: break;
            }
            return result;
        }

        /// <summary>
        /// Returns a ListFilter for list types, an empty ListFilter for ItemSites, a TxnFilter for
        /// transaction types, a ReportFilter for TrialBalance and null for any other type. Filter
        /// rows are found by their Entity label, and the first matching row wins.
        /// </summary>
        private QBQueryFilter GetQBQueryFilter(PRIVERIO.EntityType entity)
        {
            QBQueryFilter filter = null;

            // Writing the defaults back through the properties raises change notifications, and it
            // lets the .Value reads below run without a null check; default(DateTime) is
            // DateTime.MinValue.
            SelectedDateFrom = SelectedDateFrom ?? default(DateTime);

            SelectedDateTo = SelectedDateTo ?? default(DateTime);

            switch (entity)
            {
                case PRIVERIO.EntityType.Customer:
                case PRIVERIO.EntityType.Item:
                case PRIVERIO.EntityType.Class:
                case PRIVERIO.EntityType.Account:
                case PRIVERIO.EntityType.Employee:
                case PRIVERIO.EntityType.Vendor:
                case PRIVERIO.EntityType.ItemInventoryAssembly:
                case PRIVERIO.EntityType.ItemDiscount:
                case PRIVERIO.EntityType.ItemFixedAsset:
                case PRIVERIO.EntityType.ItemSalesTax:
                case PRIVERIO.EntityType.ItemSalesTaxGroup:
                case PRIVERIO.EntityType.OtherName:
                case PRIVERIO.EntityType.ItemPayment:
                case PRIVERIO.EntityType.PriceLevel:
                case PRIVERIO.EntityType.ItemInventory:
                case PRIVERIO.EntityType.ItemNonInventory:
                case PRIVERIO.EntityType.ItemService:
                case PRIVERIO.EntityType.ItemOtherCharge:
                case PRIVERIO.EntityType.ItemGroup:
                case PRIVERIO.EntityType.SalesRep:
                case PRIVERIO.EntityType.InventorySite:
                case PRIVERIO.EntityType.Vehicle:
                    // List types always filter on modified date, whatever SelectedDateType holds.
                    ListFilter listFilter = new ListFilter() { ModifiedDateRangeFilter = new DateRangeFilter(SelectedDateFrom.Value, SelectedDateTo.Value) };

                    var activeStatus = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Active Status");
                    if (activeStatus != null)
                        listFilter.ActiveStatus = activeStatus.FilterValues[0];

                    var classes = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Class");
                    if (classes != null)
                        listFilter.ClassFilter = new ClassFilter(classes.FilterValues);

                    var balance = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Balance");
                    // The balance filter passes the filter type's name as text and only the first
                    // value.
                    if (balance != null)
                        listFilter.AmountFilter = new AmountFilter(balance.FilterType.ToString(), balance.FilterValues[0]);

                    filter = listFilter;
                    break;
                case PRIVERIO.EntityType.ItemSites:
                    filter = new ListFilter();
                    break;

                case PRIVERIO.EntityType.Invoice:
                case PRIVERIO.EntityType.SalesReceipt:
                case PRIVERIO.EntityType.ReceivePayment:
                case PRIVERIO.EntityType.Bill:
                case PRIVERIO.EntityType.Deposit:
                case PRIVERIO.EntityType.JournalEntry:
                case PRIVERIO.EntityType.Check:
                case PRIVERIO.EntityType.Charge:
                case PRIVERIO.EntityType.BillPayment:
                case PRIVERIO.EntityType.CreditCardCharge:
                case PRIVERIO.EntityType.CreditCardCredit:
                case PRIVERIO.EntityType.CreditMemo:
                case PRIVERIO.EntityType.Estimate:
                case PRIVERIO.EntityType.PurchaseOrder:
                case PRIVERIO.EntityType.SalesOrder:
                case PRIVERIO.EntityType.VendorCredit:
                case PRIVERIO.EntityType.TimeTracking:
                case PRIVERIO.EntityType.BankStatement:
                case PRIVERIO.EntityType.CreditCardStatement:
                case PRIVERIO.EntityType.InventoryAdjustment:
                case PRIVERIO.EntityType.TransferInventory:
                case PRIVERIO.EntityType.ItemReceipt:
                case PRIVERIO.EntityType.Transfer:
                case PRIVERIO.EntityType.VehicleMileage:
                case PRIVERIO.EntityType.BillPaymentCheck:
                case PRIVERIO.EntityType.BillPaymentCreditCard:
                case PRIVERIO.EntityType.BuildAssembly:
                    TxnFilter txnFilter = new TxnFilter();

                    // Any date type other than TransactionDate, including an empty one, selects
                    // the modified-date range.
                    if (SelectedDateType == Properties.Resources.TransactionDate)
                        txnFilter.TxnDateRangeFilter = new DateRangeFilter(SelectedDateFrom.Value, SelectedDateTo.Value);
                    else
                        txnFilter.ModifiedDateRangeFilter = new DateRangeFilter(SelectedDateFrom.Value, SelectedDateTo.Value);

                    var account = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Account");
                    if (account != null)
                        txnFilter.AccountFilter = new AccountFilter { FullNames = account.FilterValues };

                    var customer = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Customer");
                    // Customer, vendor and employee names all go into one EntityFilter.FullNames
                    // list, so customer A and vendor B, C give A, B, C. The list is created with
                    // new List so the AddRange calls below leave the filter rows' own lists
                    // untouched.
                    if (customer != null)
                        txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(customer.FilterValues) };

                    var vendor = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Vendor");

                    // The else binds to the inner if, so it runs only when a vendor row exists and
                    // an EntityFilter was already created.
                    if (vendor != null)
                        if (txnFilter.EntityFilter == null)
                            txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(vendor.FilterValues) };
                        else
                            txnFilter.EntityFilter.FullNames.AddRange(vendor.FilterValues);

                    var employee = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Employee");
                    if (employee != null)
                        if (txnFilter.EntityFilter == null)
                            txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(employee.FilterValues) };
                        else
                            txnFilter.EntityFilter.FullNames.AddRange(employee.FilterValues);

                    var payment = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Payment");
                    if (payment != null)
                        txnFilter.PaidStatus = m_paidStatusDict[payment.FilterValues[0]];

                    var refNo = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Ref No");
                    // A Ref No row must carry at least two values: the first is the start of the
                    // range and the second its end.
                    if (refNo != null)
                        txnFilter.RefRangeFilter = new RefRangeFilter { From = refNo.FilterValues[0], To = refNo.FilterValues[1] };

                    var isPending = FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == "Pending Status");
                    if (isPending != null)
                        txnFilter.PendingStatus = isPending.FilterValues[0];

                    filter = txnFilter;
                    break;

                // Trial balance uses only the date range as the report period; filter rows are
                // ignored.
                case PRIVERIO.EntityType.TrialBalance:
                    ReportFilter reportFilter = new ReportFilter();

                    reportFilter.ReportPeriod = new DateRangeFilter(SelectedDateFrom.Value, SelectedDateTo.Value);

                    filter = reportFilter;
                    break;
                default: break;
            }

            return filter;
        }

        /// <summary>
        /// Ignores dates and filter rows and matches only the given numbers: list types, including
        /// ItemSites, by FullNames and transaction types by RefNumbers. TrialBalance and unlisted
        /// types get null. Each batch list is a fresh ToList copy, so later removals from the
        /// pending list do not change it.
        /// </summary>
        private QBQueryFilter GetQBQueryFilterForRefNoSearch(PRIVERIO.EntityType entity, List<string> refNos)
        {
            QBQueryFilter filter = null;

            switch (entity)
            {
                case PRIVERIO.EntityType.Customer:
                case PRIVERIO.EntityType.Item:
                case PRIVERIO.EntityType.Class:
                case PRIVERIO.EntityType.Account:
                case PRIVERIO.EntityType.Employee:
                case PRIVERIO.EntityType.Vendor:
                case PRIVERIO.EntityType.ItemInventoryAssembly:
                case PRIVERIO.EntityType.ItemDiscount:
                case PRIVERIO.EntityType.ItemFixedAsset:
                case PRIVERIO.EntityType.ItemSalesTax:
                case PRIVERIO.EntityType.ItemSalesTaxGroup:
                case PRIVERIO.EntityType.OtherName:
                case PRIVERIO.EntityType.ItemPayment:
                case PRIVERIO.EntityType.PriceLevel:
                case PRIVERIO.EntityType.ItemInventory:
                case PRIVERIO.EntityType.ItemNonInventory:
                case PRIVERIO.EntityType.ItemService:
                case PRIVERIO.EntityType.ItemOtherCharge:
                case PRIVERIO.EntityType.ItemGroup:
                case PRIVERIO.EntityType.SalesRep:
                case PRIVERIO.EntityType.InventorySite:
                case PRIVERIO.EntityType.Vehicle:
                case PRIVERIO.EntityType.ItemSites:
                    filter = new ListFilter { FullNames = refNos };
                    break;

                case PRIVERIO.EntityType.Invoice:
                case PRIVERIO.EntityType.SalesReceipt:
                case PRIVERIO.EntityType.ReceivePayment:
                case PRIVERIO.EntityType.Bill:
                case PRIVERIO.EntityType.Deposit:
                case PRIVERIO.EntityType.JournalEntry:
                case PRIVERIO.EntityType.Check:
                case PRIVERIO.EntityType.Charge:
                case PRIVERIO.EntityType.BillPayment:
                case PRIVERIO.EntityType.CreditCardCharge:
                case PRIVERIO.EntityType.CreditCardCredit:
                case PRIVERIO.EntityType.CreditMemo:
                case PRIVERIO.EntityType.Estimate:
                case PRIVERIO.EntityType.PurchaseOrder:
                case PRIVERIO.EntityType.SalesOrder:
                case PRIVERIO.EntityType.VendorCredit:
                case PRIVERIO.EntityType.TimeTracking:
                case PRIVERIO.EntityType.BankStatement:
                case PRIVERIO.EntityType.CreditCardStatement:
                case PRIVERIO.EntityType.InventoryAdjustment:
                case PRIVERIO.EntityType.TransferInventory:
                case PRIVERIO.EntityType.ItemReceipt:
                case PRIVERIO.EntityType.Transfer:
                case PRIVERIO.EntityType.VehicleMileage:
                case PRIVERIO.EntityType.BillPaymentCheck:
                case PRIVERIO.EntityType.BillPaymentCreditCard:
                case PRIVERIO.EntityType.BuildAssembly:
                    filter = new TxnFilter { RefNumbers = refNos };
                    break;
                default: break;
            }
            return filter;
        }
        #endregion
    }
}
