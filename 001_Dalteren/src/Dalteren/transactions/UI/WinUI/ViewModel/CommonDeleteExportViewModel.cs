/*
 * Exports records of one chosen entity type and loads them into a grid. Choosing an entity name
 * resets the date-type options and sends the name to FilterViewModel recipients. The dates, the
 * chosen duration and the filter panel values are then turned into a QBQueryFilter.
 * PopulateExportGridView starts one bulk export job for that filter, while
 * PopulateExportGridViewForRefNoSearch splits a list of reference numbers into 50-item chunks and
 * runs one job per chunk in sequence. A polling service reports each job's progress to a handler;
 * on completion the handler fetches the results, numbers and selects every row, and replaces
 * PRIVERIOEntities on the UI thread. m_jobId holds the latest job so ActionCancelled can stop it,
 * and when the license status is not Licensed the grid keeps only the first 50 rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using QBService;
using Dalteren.PRIVERIO;
using PRIVERIO.Job;
using DeleteService.PRIVERIO;
using Dalteren.Platform;
using Telerik.Windows.Controls;
using DalteRen.ExportService;
using GalaSoft.MvvmLight.Messaging;
using Dalteren.Common;
using Dalteren.Mapping;
using ExportService;
using ExportService.Filters;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.Properties;
using GalaSoft.MvvmLight.Threading;
using System.Timers;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Base view model for the delete and export screens. It builds a query filter from the chosen
    /// record type, dates and filter panel, runs a background export job, and loads the results
    /// into PRIVERIOEntities for the grid.
    /// </summary>
    public abstract class CommonDeleteExportViewModel : ViewModelBaseEx
    {
        #region Fields
        /// <summary>
        /// Maps the paid-filter value from the panel to the value written into
        /// TxnFilter.PaidStatus; for example, "Unpaid" becomes "NotPaidOnly". A value that is not
        /// one of the three keys makes the indexer in GetQBQueryFilter throw KeyNotFoundException.
        /// </summary>
        Dictionary<string, string> m_paidStatusDict = new Dictionary<string, string>() { { "All", "All" }, { "Paid", "PaidOnly" }, { "Unpaid", "NotPaidOnly" } };
        private string m_entityName;
        /// <summary>
        /// Holds the entity name from before the latest EntityName assignment. The setter copies
        /// the current name here before storing the new one, and OnEntitySelectedCommand brings it
        /// level with EntityName.
        /// </summary>
        protected string m_OldEntityName;
        private FilterViewModel m_filterViewModel = new FilterViewModel();
        private DateTime? selectedDateFrom;
        private DateTime? selectedDateTo;

        private ObservableCollection<string> m_dateTypes;

        private string m_selectedFileFormat;
        private string m_selectedDateType;
        private string m_selectedDuration;
        /// <summary>
        /// Identifier of the most recent export job. In a reference-number search it is overwritten
        /// for each chunk, so ActionCancelled stops whichever chunk is running.
        /// </summary>
        private string m_jobId;
        string m_refNos;
        private decimal syncProgressValue;
        private ObservableCollection<PRIVERIOEntity> m_priverioEntities;
        private int? m_priverioEntitiesCount;
        protected ExportSettings m_exportSettings;
        /// <summary>
        /// Set to true when either populate method starts a fetch. It is protected, so derived view
        /// models can read it.
        /// </summary>
        protected bool m_isFetchingPart;
        string m_previousSourceSystem;
        
        /// <summary>
        /// Reference numbers still waiting to be exported. ExportForRefNoSearch removes up to 50
        /// from the front on each call, and the search ends when the list is empty.
        /// </summary>
        List<string> m_referenceNosList;
        /// <summary>
        /// Results gathered across all chunks of one reference-number search. A fresh list is
        /// created each time a search starts.
        /// </summary>
        List<PRIVERIOEntity> m_temPRIVERIOEntities;
        #endregion

        #region Constructor
        public CommonDeleteExportViewModel()
        {
            // OrderBy is a stable sort, so the second sort keeps name order inside each TxnOrList
            // group. The list ends up ordered by TxnOrList descending, then by entity name.
            AllEntities = new ObservableCollection<EntityMapping>(StaticDataProvider.Instance.ExportEntities.ToEntityMapping().OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));
            // A blank entry at index 0 gives the picker a "nothing selected" choice, which matches
            // the empty EntityName set next.
            this.AllEntities.Insert(0, new EntityMapping() { EntityName = string.Empty, MappingName = string.Empty });
            // This goes through the setter, so it empties DateTypes and SelectedDateType and sends
            // the empty name to FilterViewModel recipients.
            this.EntityName =  string.Empty ;
            SelectedFileFormat = "EXCEL";
            SelectedDuration = "One Month";
            SelectedDateTo = DateTime.Today;
            // The default range covers the last 30 days, the same dates OnSelectedDurationCommand
            // gives for "One Month".
            SelectedDateFrom = DateTime.Today.AddDays(-30);
            DownloadCommand = new RelayCommand<object>(OnDownloadCommand);
            SelectedDurationCommand = new RelayCommand(OnSelectedDurationCommand);
            EntitySelectedCommand = new RelayCommand(OnEntitySelectedCommand);
            m_priverioEntities = new ObservableCollection<PRIVERIOEntity>();
            // Default settings passed to every BulkExport call. Only Type is changed later, just
            // before each export.
            this.ExportSettings = new ExportSettings
            {
                DateFormat = Constants.DEFAULT_DATE_CONFIG,
                CustomerAccountNumber = false,
                VendorAccountNumber = false,
                EnableMultiLine = true,
                ShowAccountNumber = true
            };
        }
        #endregion

        #region Properties

        public ICommand DownloadCommand { get; private set; }
        public ICommand SelectedDurationCommand { get; private set; }
        public ICommand EntitySelectedCommand { get; private set; }
        public string StateId { get; set; }
        public ObservableCollection<EntityMapping> AllEntities { get; set; }
        /// <summary>
        /// Rows shown in the grid. The setter raises change notification, so the handlers replace
        /// the whole collection at once rather than adding rows one by one.
        /// </summary>
        public ObservableCollection<PRIVERIOEntity> PRIVERIOEntities
        {
            get { return m_priverioEntities; }
            set { this.Set(() => this.PRIVERIOEntities, ref m_priverioEntities, value); }
        }


        /// <summary>
        /// Number of rows loaded by the last finished search. It is set to 0 when a search returns
        /// nothing.
        /// </summary>
        public int? PriverioEntitiesCount
        {
            get { return m_priverioEntitiesCount; }
            set { this.Set(() => this.PriverioEntitiesCount, ref m_priverioEntitiesCount, value); }
        }

        public string SelectedFileFormat
        {
            get { return this.m_selectedFileFormat; }
            set { this.Set(() => SelectedFileFormat, ref m_selectedFileFormat, value); }
        }
        /// <summary>
        /// Holds "Modified Date" or "Transaction Date" while an entity is chosen, and is empty
        /// otherwise. GetQBQueryFilter reads it only for transaction types.
        /// </summary>
        public string SelectedDateType
        {
            get
            {
                return this.m_selectedDateType;
            }
            set
            {
                this.Set(() => SelectedDateType, ref m_selectedDateType, value);
            }
        }
        public string SelectedDuration
        {
            get
            {
                return this.m_selectedDuration;
            }
            set
            {
                this.Set(() => SelectedDuration, ref m_selectedDuration, value);
            }
        }
        /// <summary>
        /// Options for the date-type picker, rebuilt by the EntityName setter each time it is
        /// assigned.
        /// </summary>
        public ObservableCollection<string> DateTypes
        {
            get
            {
                return this.m_dateTypes;
            }
            set
            {
                this.Set(() => this.DateTypes, ref m_dateTypes, value);
            }
        }

        public FilterViewModel FilterViewModel
        {
            get
            {
                return this.m_filterViewModel;
            }
            set
            {
                this.Set(() => this.FilterViewModel, ref this.m_filterViewModel, value);
            }
        }

        /// <summary>
        /// May be null. GetQBQueryFilter replaces a null value with a default DateTime before it
        /// builds date ranges.
        /// </summary>
        public DateTime? SelectedDateFrom
        {
            get { return this.selectedDateFrom; }
            set { this.Set(() => this.SelectedDateFrom, ref this.selectedDateFrom, value); }
        }

        public DateTime? SelectedDateTo
        {
            get { return this.selectedDateTo; }
            set { this.Set(() => this.SelectedDateTo, ref this.selectedDateTo, value); }
        }

        public string EntityName
        {
            get
            {
                return this.m_entityName;
            }
            set
            {
                // MvvmLight delivers the new name to registered recipients of type
                // FilterViewModel. This happens on every assignment, even when the value is
                // unchanged.
                MessengerInstance.Send<string, FilterViewModel>(value);
                if (!string.IsNullOrEmpty(value))
                {
                    // Any non-empty name rebuilds the date types and selects "Modified Date",
                    // which GetDateTypes always puts first.
                    DateTypes = GetDateTypes(value);
                    SelectedDateType = "Modified Date";
                }
                else
                {
                    DateTypes = new ObservableCollection<string>();
                    SelectedDateType = string.Empty;
                }
                // The previous name is captured before Set stores the new one. Because this runs
                // on every assignment, setting the same name twice leaves m_OldEntityName equal to
                // that name.
                m_OldEntityName = m_entityName;
                this.Set(() => this.EntityName, ref m_entityName, value);
            }
        }

        public ExportSettings ExportSettings
        {
            get
            {
                return this.m_exportSettings;
            }
            set
            {
                this.Set(() => this.ExportSettings, ref m_exportSettings, value);
            }
        }
        /// <summary>
        /// Looks up the default mapping, with custom fields, for the session country and the
        /// current entity. It takes the first result, or null when there is none. The export
        /// methods read its SourceSystem, and OnDownloadCommand passes it on to the download.
        /// </summary>
        public virtual MappingConfig UserMapping
        {
            get
            {
                if (EntityName != null)
                {
                    return DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, this.EntityName.ConvertToEntity()).FirstOrDefault();
                }
                return null;
            }
        }

        public decimal SyncProgressValue
        {
            get
            {
                return this.syncProgressValue;
            }
            set
            {
                this.Set(() => this.SyncProgressValue, ref syncProgressValue, value);
            }
        }

        public string PreviousSourceSystem
        {
            get { return m_previousSourceSystem; }
            set {  this.Set(() => this.PreviousSourceSystem, ref m_previousSourceSystem, value); }
        }
        /// <summary>
        /// Raw text for the reference-number search. PopulateExportGridViewForRefNoSearch calls
        /// Split on it, so it must not be null when that search starts.
        /// </summary>
        public string ReferenceNos
        {

            get { return m_refNos; }
            set {  this.Set(() => this.ReferenceNos, ref m_refNos, value); }
        }
        #endregion
        /// <summary>
        /// Starts one export for the current entity and filter on a background task. The handler is
        /// attached before Poll is called. doAction runs on the same task right after Poll returns,
        /// not when the job finishes; the grid is filled later by HandleNotification.
        /// </summary>
        public virtual void PopulateExportGridView(Action doAction)
        {
			m_isFetchingPart = true;
            AsyncManager.RunTaskBackground(2000, () =>
            {

                var stateId = StateId;
                var entityType = EntityName.ConvertToEntity();
                // The filter is built here, on the background task, so it reflects the dates and
                // panel values at the moment the export starts.
                var filter = GetQBQueryFilter(entityType);
                UIManager.MakeCurrentConnectionAlive();
                // Type must be set before BulkExport, because the same ExportSettings object is
                // passed to it.
                this.ExportSettings.Type = this.UserMapping.SourceSystem;
                m_jobId = Exporter.BulkExport(entityType, filter, ExportSettings);
                PollingService.Instance.Subscribers += HandleNotification;
                PollingService.Instance.Poll(m_jobId, JobType.EXPORT);
                if (doAction != null)
                {
                    doAction();
                }
            });
        }

        /// <summary>
        /// Runs a search by reference numbers. The text in ReferenceNos is split on the configured
        /// separators, each piece is trimmed, empty pieces are dropped, and the first chunk is
        /// exported. Later chunks are started from HandleNotificationForRefNoSearch, each one only
        /// after the previous chunk completes.
        /// </summary>
        public virtual void PopulateExportGridViewForRefNoSearch(Action doAction)
        {
            m_isFetchingPart = true;
            AsyncManager.RunTaskBackground(2000, () =>
            {
                m_temPRIVERIOEntities = new List<PRIVERIOEntity>();
                m_referenceNosList = ReferenceNos.Split(Constants.ReferenceNosSplitIndicatorArray, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
                ExportForRefNoSearch();

                if (doAction != null)
                {
                    doAction();
                }
            });
        }
        private void ExportForRefNoSearch()
        {
            // Takes up to 50 numbers and removes the same count. For 120 numbers, the calls handle
            // 50, then 50, then 20; Math.Min keeps the last RemoveRange within the 20 items that
            // remain.
            List<string> RefNoChunk = m_referenceNosList.Take(50).ToList();
            m_referenceNosList.RemoveRange(0, Math.Min(50, m_referenceNosList.Count));
            var stateId = StateId;
            var entityType = EntityName.ConvertToEntity();
            // The chunk filter matches names or reference numbers only. It carries no date range
            // and no panel filter.
            var filter = GetQBQueryFilterForRefNoSearch(entityType, RefNoChunk);
            UIManager.MakeCurrentConnectionAlive();
            this.ExportSettings.Type = this.UserMapping.SourceSystem;
            this.m_jobId = Exporter.BulkExport(entityType, filter, ExportSettings);
            // The handler detaches itself when a chunk completes, so it must be attached again for
            // every chunk.
            PollingService.Instance.Subscribers += HandleNotificationForRefNoSearch;
            PollingService.Instance.Poll(m_jobId, JobType.EXPORT);
        }


        #region Public Members

        /// <summary>
        /// Expects controls to be a List&lt;object&gt; whose first item is the RadGridView to
        /// export from. The entity's default mapping becomes MappingConfig before Download runs
        /// with null as its second argument.
        /// </summary>
        protected virtual void OnDownloadCommand(object controls)
        {
            var gridView = (controls as List<object>)[0] as RadGridView;

            // The parse ignores case, so "EXCEL" matches the enum member regardless of casing. A
            // format name that is not an enum member throws ArgumentException.
            var selectedFileFormat = (FileFormat)Enum.Parse(typeof(FileFormat), SelectedFileFormat, true);

            MappingConfig = UserMapping;
            this.Download(gridView, null, selectedFileFormat);
        }

        /// <summary>
        /// Only brings m_OldEntityName level with EntityName. When the two already match, nothing
        /// changes.
        /// </summary>
        public virtual void OnEntitySelectedCommand()
        {
            if (m_OldEntityName != EntityName)
            {
                m_OldEntityName = EntityName;
            }
        }

        public void ClearProcessDetails()
        {
            this.SyncMessage = string.Empty;
        }
        
        /// <summary>
        /// Detaches both completion handlers first, so later notifications no longer reach them. It
        /// then stops polling and the export for the latest job, but only when a job id exists. The
        /// busy state and the status message are cleared in every case.
        /// </summary>
        public void ActionCancelled()
        {
            PollingService.Instance.Subscribers -= HandleNotification;
            PollingService.Instance.Subscribers -= HandleNotificationForRefNoSearch;
            if (!string.IsNullOrEmpty(this.m_jobId))
            {
                PollingService.Instance.StopPoll(this.m_jobId);
                Exporter.StopExport(m_jobId);
            }

            this.ShowBusy = false;
            this.ClearProcessDetails();
        }

        public void UpdateProcessDetailsExport(int processedRowsCount)
        {
            // A count of 0 shows the searching text. Any other count, such as 250 processed rows,
            // is formatted into the export progress message.
            SyncMessage = (processedRowsCount == 0) ? Resources.Searching : string.Format(Resources.SyncMessageFormatExport, processedRowsCount);
        }
        #endregion

        #region Private Members
        private void HandleNotification(object sender, JobEventArgs e)
        {
            // Until the job reports "COMPLETED", each notification only refreshes the progress
            // message with the job's processed row count.
            if (e.Status == "COMPLETED")
            {
                var job = e.Job;
                UpdateProcessDetailsExport(job.ProcessedRowsCount);
                // Detached on completion so that one job's results are loaded only once.
                PollingService.Instance.Subscribers -= HandleNotification;
                AsyncManager.RunTaskBackground(100, () =>
                {

                    var license = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    // When the subscription status is anything other than Licensed, only the first
                    // 50 fetched records are kept.
                    var entities = license.Status == LicenseStatus.Licensed ? Exporter.FetchResults(job.JobId) : Exporter.FetchResults(job.JobId).Take(50).ToList();
                    if (entities != null && entities.Count > 0)
                    {
                        int rowNumber = 1;
                        // Numbers the rows from 1 as strings and marks each row as selected; three
                        // records get "1", "2" and "3".
                        entities.ForEach(x => { x.RowNumber = (rowNumber++).ToString(); x.Selected = true; });
                    }

                    // PRIVERIOEntities and the count are replaced through RunTaskInUIBackground,
                    // while the fetch and the numbering stay on the background task.
                    this.RunTaskInUIBackground(() =>
                    {
                        if (entities != null && entities.Count > 0)
                        {
                            this.PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>(entities);
                        }
                        else
                        {
                            this.ClearPRIVERIOEntitites();
                        }
                        // With results, the count equals the new collection's size; with none, it
                        // is 0.
                        this.PriverioEntitiesCount = (entities != null && entities.Count > 0) ? this.PRIVERIOEntities.Count : 0;

                        this.ShowBusy = false;
                        this.ClearProcessDetails();
                        // An error popup is shown only when the job is an ExportJob with a
                        // non-empty ErrorMessage. The grid is updated first either way.
                        string errorMsg = (job as ExportJob)?.ErrorMessage;
                        if (!string.IsNullOrEmpty(errorMsg))
                        {
                            UIManager.ShowPopupAlert(Resources.Error, errorMsg);
                        }
                    });
                });
            }
            else
            {
                this.UpdateProcessDetailsExport(e.Job.ProcessedRowsCount);
            }
        }

        /// <summary>
        /// Collects the results of each 50-number chunk into m_temPRIVERIOEntities. The grid is filled
        /// only after the last chunk completes.
        /// </summary>
        private void HandleNotificationForRefNoSearch(object sender, JobEventArgs e)
        {
            if (e.Status == "COMPLETED")
            {
                var job = e.Job;
                PollingService.Instance.Subscribers -= HandleNotificationForRefNoSearch;
                AsyncManager.RunTaskBackground(100, () =>
                {
                    // Each chunk's results are appended in the order the chunks finish, so the
                    // grid lists them chunk by chunk.
                    List<PRIVERIOEntity> entList = Exporter.FetchResults(job.JobId);
                    if (entList != null && entList.Count > 0)
                    {
                        m_temPRIVERIOEntities.AddRange(entList);
                    }
                    // While numbers remain, the next chunk starts from here and this task ends
                    // without touching the grid.
                    if(m_referenceNosList.Count > 0)
                    {
                        ExportForRefNoSearch();
                        return;
                    }

                    var license = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    // When the status is not Licensed, the 50-row limit applies to the combined
                    // results of all chunks, not to each chunk.
                    var entities = license.Status == LicenseStatus.Licensed ? m_temPRIVERIOEntities : m_temPRIVERIOEntities.Take(50).ToList();
                    if (entities != null && entities.Count > 0)
                    {
                        int rowNumber = 1;
                        entities.ForEach(x => { x.RowNumber = (rowNumber++).ToString(); x.Selected = true; });
                    }

                    this.RunTaskInUIBackground(() =>
                    {
                        // The trial-limit alert appears whenever the status is not Licensed, even
                        // if fewer than 50 rows came back.
                        if(license.Status != LicenseStatus.Licensed)
                        {
                            UIManager.ShowPopupAlert(Resources.TrialLimits, Resources.DeleteTrialLimit);
                        }
                        if (entities != null && entities.Count > 0)
                        {
                            this.PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>(entities);
                        }
                        else
                        {
                            this.ClearPRIVERIOEntitites();
                        } this.PriverioEntitiesCount = (entities != null && entities.Count > 0) ? this.PRIVERIOEntities.Count : 0;

                        this.ShowBusy = false;
                        this.ClearProcessDetails();
                    });
                });
            }
            // Runs for every notification, including the completing one. It reports how many
            // records have been gathered so far rather than the job's own row count, so before any
            // chunk finishes it shows the searching text.
            this.UpdateProcessDetailsExport(m_temPRIVERIOEntities.Count);
        }

        private void ClearPage()
        {
            this.ClearPRIVERIOEntitites();

        }
        /// <summary>
        /// Replaces the grid collection with an empty one through AsyncManager rather than
        /// assigning it directly.
        /// </summary>
        public void ClearPRIVERIOEntitites()
        {
            AsyncManager.RunTaskBackground(10, () =>
            {
                this.PRIVERIOEntities = new ObservableCollection<PRIVERIOEntity>();
            });
        }

        /// <summary>
        /// Always sets the end date to today, then moves the start date back by the chosen
        /// duration; for example, "One Week" gives a start seven days before today. An unrecognised
        /// duration leaves the start date unchanged.
        /// </summary>
        public void OnSelectedDurationCommand()
        {
            SelectedDateTo = DateTime.Today;
            if (this.SelectedDuration == "Today")
            {
                SelectedDateFrom = DateTime.Today;
            }

            else if (this.SelectedDuration == "Yesterday")
            {
                SelectedDateFrom = DateTime.Today.AddDays(-1);
            }
            else if (this.SelectedDuration == "One Week")
            {
                SelectedDateFrom = DateTime.Today.AddDays(-7);
            }
            else if (this.SelectedDuration == "One Month")
            {
                // "One Month" counts back 30 days, while the longer choices use calendar months
                // and years.
                SelectedDateFrom = DateTime.Today.AddDays(-30);
            }
            else if (this.SelectedDuration == "Three Months")
            {
                SelectedDateFrom = DateTime.Today.AddMonths(-3);
            }
            else if (this.SelectedDuration == "Six Months")
            {
                SelectedDateFrom = DateTime.Today.AddMonths(-6);
            }
            else if (this.SelectedDuration == "One Year")
            {
                SelectedDateFrom = DateTime.Today.AddYears(-1);
            }
            else if (this.SelectedDuration == "All")
            {
                // Both ends become DateTime.MinValue, which overrides the end date of today set
                // above.
                SelectedDateTo = DateTime.MinValue;
                SelectedDateFrom = DateTime.MinValue;
            }
        }

        /// <summary>
        /// "Modified Date" is offered for every entity, and the listed transaction types also offer
        /// "Transaction Date". Types not listed here, such as list entities, TrialBalance,
        /// BankStatement and TransferInventory, get only "Modified Date".
        /// </summary>
        private ObservableCollection<string> GetDateTypes(string entity)
        {
            var entityType = entity.ConvertToEntity();
            var list = new ObservableCollection<string>();
            list.Add("Modified Date");
            switch (entityType)
            {
                case EntityType.Invoice:
                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                case EntityType.Bill:
                case EntityType.Deposit:
                case EntityType.JournalEntry:
                case EntityType.Check:
                case EntityType.Charge:
                case EntityType.BillPayment:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                case EntityType.PurchaseOrder:
                case EntityType.SalesOrder:
                case EntityType.VendorCredit:
                case EntityType.TimeTracking:
                case EntityType.InventoryAdjustment:
                case EntityType.ItemReceipt:
                case EntityType.Transfer:
                case EntityType.VehicleMileage:
                case Dalteren.PRIVERIO.EntityType.BillPaymentCheck:
                case Dalteren.PRIVERIO.EntityType.BillPaymentCreditCard:
                case EntityType.BuildAssembly:
                    list.Add("Transaction Date");
                    break;
            }
            return list;
        }

        /// <summary>
        /// Returns a ListFilter for list entities, a TxnFilter for transaction types, a
        /// ReportFilter for TrialBalance, and null for any other type. Missing dates are first
        /// replaced with default DateTime values, which also updates the bound date properties.
        /// </summary>
        private QBQueryFilter GetQBQueryFilter(EntityType entity)
        {
            QBQueryFilter qbQueryRule = null;
            // new DateTime() equals DateTime.MinValue, the same value the "All" duration uses.
            if (SelectedDateFrom == null)
                SelectedDateFrom = new DateTime();
            if (SelectedDateTo == null)
                SelectedDateTo = new DateTime();
            switch (entity)
            {
                case EntityType.Customer:
                case EntityType.Item:
                case EntityType.Class:
                case EntityType.Account:
                case EntityType.Employee:
                case EntityType.Vendor:
                case EntityType.ItemInventoryAssembly:
                case EntityType.ItemDiscount:
                case EntityType.ItemFixedAsset:
                case EntityType.ItemSalesTax:
                case EntityType.ItemSalesTaxGroup:
                case EntityType.OtherName:
                case EntityType.ItemPayment:
                case EntityType.PriceLevel:
                case EntityType.ItemInventory:
                case EntityType.ItemNonInventory:
                case EntityType.ItemService:
                case EntityType.ItemOtherCharge:
                case EntityType.ItemGroup:
                case EntityType.SalesRep:
                case EntityType.InventorySite:
                case EntityType.Vehicle:

                    // List entities are always filtered by modified date, whatever
                    // SelectedDateType holds.
                    ListFilter listFilter = new ListFilter()
                    {
                        ModifiedDateRangeFilter = new DateRangeFilter((DateTime)this.SelectedDateFrom, (DateTime)this.SelectedDateTo)
                    };
                    // Each panel filter is looked up by the description of its FilterEntities
                    // constant. An absent entry leaves that part of the filter unset, and only the
                    // first value is used where an index of 0 is read.
                    FilterEntity activeFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.Item.Description());
                    if (activeFilter != null)
                        listFilter.ActiveStatus = activeFilter.FilterValues[0];
                    FilterEntity classFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.Class.Description());
                    if (classFilter != null)
                        listFilter.ClassFilter = new ClassFilter(classFilter.FilterValues);
                    FilterEntity amountFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.Amount.Description());
                    // Passes the filter type's name and the entry's first value to AmountFilter.
                    if (amountFilter != null)
                        listFilter.AmountFilter = new AmountFilter(amountFilter.FilterType.ToString(), amountFilter.FilterValues[0]);
                    qbQueryRule = listFilter;
                    break;
                // ItemSites exports with an empty ListFilter, so no date or panel filter applies.
                case EntityType.ItemSites:
                    qbQueryRule = new ListFilter();
                    break;
                case EntityType.Invoice:
                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                case EntityType.Bill:
                case EntityType.Deposit:
                case EntityType.JournalEntry:
                case EntityType.Check:
                case EntityType.Charge:
                case EntityType.BillPayment:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                case EntityType.PurchaseOrder:
                case EntityType.SalesOrder:
                case EntityType.VendorCredit:
                case EntityType.TimeTracking:
                case EntityType.BankStatement:
                case EntityType.CreditCardStatement:
                case EntityType.InventoryAdjustment:
                case EntityType.TransferInventory:
                case EntityType.ItemReceipt:
                case EntityType.Transfer:
                case EntityType.VehicleMileage:
                case Dalteren.PRIVERIO.EntityType.BillPaymentCheck:
                case Dalteren.PRIVERIO.EntityType.BillPaymentCreditCard:
                case Dalteren.PRIVERIO.EntityType.BuildAssembly:
                    {
                        var txnFilter = new TxnFilter();
                        // Any date type other than "Modified Date", including an empty one,
                        // filters on the transaction date.
                        if (this.SelectedDateType == "Modified Date")
                        {
                            txnFilter.ModifiedDateRangeFilter = new DateRangeFilter((DateTime)this.SelectedDateFrom, (DateTime)this.SelectedDateTo);
                        }
                        else
                        {
                            txnFilter.TxnDateRangeFilter = new DateRangeFilter((DateTime)this.SelectedDateFrom, (DateTime)this.SelectedDateTo);
                        }

                        FilterEntity accountFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.Account.Description());
                        if (accountFilter != null)
                            txnFilter.AccountFilter = new AccountFilter() { FullNames = accountFilter.FilterValues };
                        // The CustomerVendor, Customer and Vendor selections are merged into one
                        // EntityFilter name list. The first one found creates the list and later
                        // ones append to it, so one customer and two vendors give three names.
                        FilterEntity nameFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.CustomerVendor.Description());
                        if (nameFilter != null)
                            txnFilter.EntityFilter = new EntityFilter() { FullNames = new List<string>(nameFilter.FilterValues) };
                        nameFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.Customer.Description());
                        if (nameFilter != null)
                        {
                            if (txnFilter.EntityFilter == null)
                                txnFilter.EntityFilter = new EntityFilter() { FullNames = new List<string>(nameFilter.FilterValues) };
                            else
                                txnFilter.EntityFilter.FullNames.AddRange(nameFilter.FilterValues);
                        }
                        nameFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.Vendor.Description());
                        if (nameFilter != null)
                        {
                            if (txnFilter.EntityFilter == null)
                                txnFilter.EntityFilter = new EntityFilter() { FullNames = new List<string>(nameFilter.FilterValues) };
                            else
                                txnFilter.EntityFilter.FullNames.AddRange(nameFilter.FilterValues);
                        }

                        FilterEntity paidFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.Paid.Description());
                        if (paidFilter != null)
                            txnFilter.PaidStatus = m_paidStatusDict[paidFilter.FilterValues[0]];

                        FilterEntity refNoFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.RefNoFrom.Description());
                        if (refNoFilter != null)
                            txnFilter.RefRangeFilter = new RefRangeFilter() { From = refNoFilter.FilterValues[0], To = refNoFilter.FilterValues[1] };

                        FilterEntity pendingFilter = this.FilterViewModel.FilterEntityCollection.FirstOrDefault(x => x.Entity == Constants.FilterEntities.Pending.Description());
                        if (pendingFilter != null)
                            txnFilter.PendingStatus = pendingFilter.FilterValues[0];


                        qbQueryRule = txnFilter;
                    }
                    break;
                case EntityType.TrialBalance:
                    var reportFilter = new ReportFilter();
                    // The report period uses the same from and to dates and applies no panel
                    // filters.
                    reportFilter.ReportPeriod = new DateRangeFilter((DateTime)this.SelectedDateFrom, (DateTime)this.SelectedDateTo);
                    qbQueryRule = reportFilter;
                    break;
            }
            return qbQueryRule;
        }


        /// <summary>
        /// Builds a filter that matches the given names for list entities, including ItemSites, or
        /// the given reference numbers for transaction types, with no dates or panel filters. Any
        /// other type, including TrialBalance, returns null.
        /// </summary>
        private QBQueryFilter GetQBQueryFilterForRefNoSearch(EntityType entity, List<string> refNos)
        {
            QBQueryFilter qbQueryRule = null;
           
            switch (entity)
            {
                case EntityType.Customer:
                case EntityType.Item:
                case EntityType.Class:
                case EntityType.Account:
                case EntityType.Employee:
                case EntityType.Vendor:
                case EntityType.ItemInventoryAssembly:
                case EntityType.ItemDiscount:
                case EntityType.ItemFixedAsset:
                case EntityType.ItemSalesTax:
                case EntityType.ItemSalesTaxGroup:
                case EntityType.OtherName:
                case EntityType.ItemPayment:
                case EntityType.PriceLevel:
                case EntityType.ItemInventory:
                case EntityType.ItemNonInventory:
                case EntityType.ItemService:
                case EntityType.ItemOtherCharge:
                case EntityType.ItemGroup:
                case EntityType.SalesRep:
                case EntityType.InventorySite:
                case EntityType.Vehicle:
                case EntityType.ItemSites:
                    qbQueryRule = new ListFilter()
                    {
                        FullNames = refNos
                    };
                    break;
                case EntityType.Invoice:
                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                case EntityType.Bill:
                case EntityType.Deposit:
                case EntityType.JournalEntry:
                case EntityType.Check:
                case EntityType.Charge:
                case EntityType.BillPayment:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                case EntityType.PurchaseOrder:
                case EntityType.SalesOrder:
                case EntityType.VendorCredit:
                case EntityType.TimeTracking:
                case EntityType.BankStatement:
                case EntityType.CreditCardStatement:
                case EntityType.InventoryAdjustment:
                case EntityType.TransferInventory:
                case EntityType.ItemReceipt:
                case EntityType.Transfer:
                case EntityType.VehicleMileage:
                case Dalteren.PRIVERIO.EntityType.BillPaymentCheck:
                case Dalteren.PRIVERIO.EntityType.BillPaymentCreditCard:
                case Dalteren.PRIVERIO.EntityType.BuildAssembly:
                    qbQueryRule = new TxnFilter()
                    {
                        RefNumbers = refNos
                    };
                    break;
            }
            return qbQueryRule;
        }
        #endregion
    }
}
