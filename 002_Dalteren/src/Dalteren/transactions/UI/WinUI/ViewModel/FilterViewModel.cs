/*
 * Drives a filter panel. When a string message naming an entity arrives, the panel clears its
 * existing filters and builds the list of filter kinds that entity supports. Choosing a kind
 * fetches the matching list entities through QBGeneralService the first time and caches them, and
 * accounts are narrowed by the current entity type. Adding a filter validates the panel inputs and
 * turns them into a FilterEntity that replaces any earlier one of the same kind; most kinds then
 * send a message to MainViewModel. SelectFilters does the reverse and loads a stored FilterEntity
 * back into the inputs. The entity type recorded while building the kind list is shared state that
 * account narrowing reads later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ExportService.Filters;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using GalaSoft.MvvmLight.Command;
using QBService;


namespace Dalteren.transactions.UI.WinUI.ViewModel
{
	/// <summary>
	/// View model behind the filter panel. Its fetched entity caches live for the life of the
	/// instance and are never reset on an entity change, so a list fetched once is reused for every
	/// later entity.
	/// </summary>
	public class FilterViewModel : ViewModelBaseEx
    {

        /// <summary>
        /// Wires the four commands to their handlers and starts with empty filter lists. IsAsync
        /// defaults to true, so list loading goes through RunTaskInBackground unless a caller turns
        /// it off.
        /// </summary>
        public FilterViewModel()
        {
            // Registering event, for receiving filter values
            // based on the selected entity.
            MessengerInstance.Register<string>(this, GetFilterValues);

            logger = SystemLogger.getLogger(typeof(FilterViewModel));
            m_filterEntityCollection = new ObservableCollection<FilterEntity>();
            m_filterCollection = new ObservableCollection<string>();
            ListViewSelectedCommand = new RelayCommand<string>(OnListViewSelectedCommand);
            AddFilterCommand = new RelayCommand<string>(OnAddFilterCommand);
            RemoveSelectedFilters = new RelayCommand<FilterEntity>(OnRemoveSelectedFilters);
            ClearFilters = new RelayCommand(OnClearFilters);
            // Created up front because Validate reads its Count and OnListViewSelectedCommand
            // clears it before any list has been chosen.
            m_selectedQBEntities = new List<QBEntity>();

            IsAsync = true;
        }


        #region Events

        /// <summary>
        /// Raised after the filter entries and filter kinds are cleared on an entity change, and
        /// before the new kinds are built, so listeners can reset their own controls.
        /// </summary>
        public event Action AfterClearFilterControl;

        #endregion

        #region Private Members

        private SystemLogger logger;
        /// <summary>
        /// Full account list, fetched with the AccountType field. It is kept so
        /// GetAccountsApplicable can narrow it again for a new entity type without another fetch.
        /// </summary>
        private List<QBEntity> m_accounts;
        /// <summary>
        /// Accounts narrowed for the current entity type. It stays null until the account list has
        /// been shown once, and until then SelectFilters ignores stored account filters.
        /// </summary>
        private List<QBEntity> m_accountsApplicable;
        private List<QBEntity> m_customers;
        private List<QBEntity> m_employees;
        private List<QBEntity> m_items;
        private List<QBEntity> m_vendors;
        private List<QBEntity> m_classes;
        /// <summary>
        /// Custom field definitions, fetched as DataExtDef entities. Each entry's FieldValue is
        /// overwritten with CustomFieldKey when a custom field filter is added for it.
        /// </summary>
        private List<QBEntity> m_customFields;

        /// <summary>
        /// Points at one of the caches above or at a new empty list, so it shares entries with that
        /// cache rather than holding its own copy.
        /// </summary>
        private List<QBEntity> m_currentQBEntities;
        /// <summary>
        /// Entities the user has picked from CurrentQBEntities. List filters are built from this,
        /// and Validate rejects list kinds while it is empty.
        /// </summary>
        private List<QBEntity> m_selectedQBEntities;

        /// <summary>
        /// Comparison kind for the amount filter. Equal, GreaterThanEqual and LessThanEqual read
        /// one amount box; every other value reads the From and To boxes.
        /// </summary>
        private FilterType m_filterType;
        private ObservableCollection<FilterEntity> m_filterEntityCollection;
        private ObservableCollection<string> m_filterCollection;

        private string m_singleAmountValue;
        private string m_fromRangeValue;
        private string m_toRangeValue;
        private string m_fromRefNoValue;
        private string m_toRefNoValue;
        private string m_status;
        /// <summary>
        /// One value applied to every custom field added in a single action and stored as each
        /// resulting filter's key.
        /// </summary>
        private string m_customFieldKey;

        private ActiveStatus m_activeStatus;
        private PendingStatus m_pendingStatus;

        private EntityType m_entityType;
        private bool m_enableSearch;



        #endregion

        #region Properties

        #region Public Properties

        /// <summary>
        /// When set, it overrides the argument of the next list-view selection and is reset to null
        /// after use.
        /// </summary>
        public string SelectedFilterType { get; set; }
        /// <summary>
        /// When true, list selection work runs through RunTaskInBackground; when false, it runs
        /// directly inside the command call.
        /// </summary>
        public bool IsAsync { get; set; }

        /// <summary>
        /// Turned on when a real entity is chosen, and off for an empty value or the PleaseSelect
        /// entry.
        /// </summary>
        public bool EnableSearch
        {
            get { return m_enableSearch; }
            set
            {
                Set(() => EnableSearch, ref m_enableSearch, value);
            }
        }

        /// <summary>
        /// Set raises a change notification only when a different list is assigned, so selecting
        /// the same cached kind twice raises none.
        /// </summary>
        public List<QBEntity> CurrentQBEntities
        {
            get { return m_currentQBEntities; }
            set
            {
                Set(() => CurrentQBEntities, ref m_currentQBEntities, value);
            }
        }

        /// <summary>
        /// OnListViewSelectedCommand clears the underlying list in place, which raises no property
        /// change for this property.
        /// </summary>
        public List<QBEntity> SelectedQBEntities
        {
            get { return m_selectedQBEntities; }
            set
            {
                Set(() => SelectedQBEntities, ref m_selectedQBEntities, value);
            }
        }

        public FilterType AmountFiterType
        {
            get { return m_filterType; }
            set
            {
                Set(() => AmountFiterType, ref m_filterType, value);
            }
        }

        public ObservableCollection<FilterEntity> FilterEntityCollection
        {
            get { return m_filterEntityCollection; }
            set
            {
                Set(() => FilterEntityCollection, ref m_filterEntityCollection, value);
            }
        }

        public ObservableCollection<string> FilterCollection
        {
            get { return m_filterCollection; }
            set
            {
                Set(() => FilterCollection, ref m_filterCollection, value);
            }
        }

        /// <summary>
        /// Raw text from the amount box. It is parsed as a decimal only when a filter is added, and
        /// an empty value stands for 0.
        /// </summary>
        public string SingleAmountValue
        {
            get { return m_singleAmountValue; }
            set
            {
                Set(() => SingleAmountValue, ref m_singleAmountValue, value);
            }
        }
        public string FromRangeValue
        {
            get { return m_fromRangeValue; }
            set
            {
                Set(() => FromRangeValue, ref m_fromRangeValue, value);
            }
        }
        public string ToRangeValue
        {
            get { return m_toRangeValue; }
            set
            {
                Set(() => ToRangeValue, ref m_toRangeValue, value);
            }
        }
        public string FromRefNoValue
        {
            get { return m_fromRefNoValue; }
            set
            {
                Set(() => FromRefNoValue, ref m_fromRefNoValue, value);
            }
        }
        public string ToRefNoValue
        {
            get { return m_toRefNoValue; }
            set
            {
                Set(() => ToRefNoValue, ref m_toRefNoValue, value);
            }
        }

        public string Status
        {
            get { return m_status; }
            set
            {
                Set(() => Status, ref m_status, value);
            }
        }
        
        public string CustomFieldKey
        {
            get { return m_customFieldKey; }
            set
            {
                Set(() => CustomFieldKey, ref m_customFieldKey, value);
            }
        }

        public ActiveStatus ActiveStatus
        {
            get { return m_activeStatus; }
            set
            {
                Set(() => ActiveStatus, ref m_activeStatus, value);
            }
        }

        public PendingStatus PendingStatus
        {
            get { return m_pendingStatus; }
            set { Set(() => PendingStatus, ref m_pendingStatus, value); }
        }

        #endregion

        #region Commands

        #endregion

        #region Public Commands

        /// <summary>
        /// The first two commands take a string naming the filter kind, compared against Resources
        /// values, while RemoveSelectedFilters takes the FilterEntity to drop.
        /// </summary>
        public System.Windows.Input.ICommand ListViewSelectedCommand { get; private set; }
        public System.Windows.Input.ICommand AddFilterCommand { get; private set; }
        public System.Windows.Input.ICommand RemoveSelectedFilters { get; private set; }
        public System.Windows.Input.ICommand ClearFilters { get; private set; }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Select filters to
        /// </summary>
        /// <param name="filterEntity"></param>
        public void SelectFilters(FilterEntity filterEntity)
        {
            // Dispatches on the stored entity name. A list kind returns without change while its
            // cache is still null, since there is nothing to match against yet; otherwise
            // SelectedQBEntities is replaced by the cached entries named in FilterValues.
            string entity = filterEntity.Entity;
            if (entity == Resources.Account)
            {
                if (m_accountsApplicable == null)
                {
                    return;
                }
                SelectedQBEntities = GetSelectedQBEntities(m_accountsApplicable, filterEntity);
            }
            else if (entity == Resources.Customer)
            {
                if (m_customers == null)
                {
                    return;
                }
                SelectedQBEntities = GetSelectedQBEntities(m_customers, filterEntity);
            }
            else if (entity == Resources.Employee)
            {
                if (m_employees == null)
                {
                    return;
                }
                SelectedQBEntities = GetSelectedQBEntities(m_employees, filterEntity);
            }
            else if (entity == Resources.Item)
            {
                if (m_items == null)
                {
                    return;
                }
                SelectedQBEntities = GetSelectedQBEntities(m_items, filterEntity);
            }
            else if (entity == Resources.Vendor)
            {
                if (m_vendors == null)
                {
                    return;
                }
                SelectedQBEntities = GetSelectedQBEntities(m_vendors, filterEntity);
            }
            else if (entity == Resources.Class)
            {
                if (m_classes == null)
                {
                    return;
                }
                SelectedQBEntities = GetSelectedQBEntities(m_classes, filterEntity);
            }
            else if (entity == Resources.CustomField)
            {
                if (m_customFields == null)
                {
                    return;
                }
                // Custom fields match on both the field name and its FieldValue.
                // OnAddFilterCommand writes the key into each definition, so a definition matches
                // only while its latest key is among FilterKeys. Example: values [Size] and keys
                // [Large] select Size only while its FieldValue is Large.
                SelectedQBEntities =
                    m_customFields.Where(
                        x =>
                            filterEntity.FilterValues.Contains((x as CustomField).Name) &&
                            filterEntity.FilterKeys.Contains((x as CustomField).FieldValue)).ToList();
                // Expects the stored entity to hold at least one key; an empty FilterKeys list
                // throws here.
                CustomFieldKey = filterEntity.FilterKeys[0];
            }
            else if (entity == Resources.Amount)
            {

                AmountFiterType = filterEntity.FilterType;

                // Same split as OnAddFilterCommand: the three single-value types read one element,
                // and any other type expects two, From then To.
                if (AmountFiterType == FilterType.Equal
                    || AmountFiterType == FilterType.GreaterThanEqual
                    || AmountFiterType == FilterType.LessThanEqual)
                {
                    SingleAmountValue = filterEntity.FilterValues[0];

                }
                else
                {
                    FromRangeValue = filterEntity.FilterValues[0];
                    ToRangeValue = filterEntity.FilterValues[1];
                }

            }
            else if (entity == Resources.RefNo)
            {
                // Reference number filters hold two values, From then To, in the order
                // OnAddFilterCommand writes them.
                FromRefNoValue = filterEntity.FilterValues[0];
                ToRefNoValue = filterEntity.FilterValues[1];
            }
            else if (entity == Resources.Status)
            {
                Status = filterEntity.FilterValues[0];
            }
            else if (entity == Resources.ActiveStatus)
            {
                // Parses the stored name without regard to case; a name not defined in the enum
                // throws.
                ActiveStatus = (ActiveStatus)Enum.Parse(typeof(ActiveStatus), filterEntity.FilterValues[0], true);
            }
            else if (entity == Resources.PendingStatus)
                PendingStatus = (PendingStatus)Enum.Parse(typeof(PendingStatus), filterEntity.FilterValues[0], true);
        }

        /// <summary>
        /// Matches on FullName, which is what OnAddFilterCommand stores for list filters.
        /// </summary>
        private List<QBEntity> GetSelectedQBEntities(List<QBEntity> currentQBEntities, FilterEntity filterEntity)
        {

            // Each entry must be a ListEntity, because a failed as-cast gives null and reading
            // FullName then throws. Example: FilterValues [Acme, Bolt] keeps the entries whose
            // FullName is Acme or Bolt, in cache order.
            return currentQBEntities.Where(x => filterEntity.FilterValues.Contains((x as ListEntity).FullName)).ToList();
        }

        #region On List View Selected Commnad

        /// <summary>
        /// Loads the list for the chosen filter kind into CurrentQBEntities. Each kind is fetched
        /// from the service only when its cache is null and reused afterwards, while ShowBusy stays
        /// raised from the start of the work to its end.
        /// </summary>
        private void OnListViewSelectedCommand(string selectedValue)
        {

            ShowBusy = true;
            Action action = () =>
            {
                // A pending SelectedFilterType takes precedence over the command argument.
                if (this.SelectedFilterType != null) selectedValue = SelectedFilterType;
                // Earlier picks are dropped because they belong to the previous list.
                m_selectedQBEntities.Clear();
                if (selectedValue == Resources.Account)
                {
                    // AccountType is requested because GetAccountsApplicable filters on it.
                    // Narrowing is redone on every selection because it depends on the current
                    // entity type.
                    if (m_accounts == null)
                        m_accounts = FetchEntityList(EntityType.Account, new List<string>() { "AccountType" });
                    CurrentQBEntities = GetAccountsApplicable();
                }
                else if (selectedValue == Resources.Customer)
                {
                    if (m_customers == null)
                        m_customers = FetchEntityList(EntityType.Customer);
                    CurrentQBEntities = m_customers;
                }
                else if (selectedValue == Resources.Employee)
                {
                    if (m_employees == null)
                        m_employees = FetchEntityList(EntityType.Employee);
                    CurrentQBEntities = m_employees;
                }
                else if (selectedValue == Resources.Item)
                {
                    if (m_items == null)
                        m_items = FetchEntityList(EntityType.Item);
                    CurrentQBEntities = m_items;
                }
                else if (selectedValue == Resources.Vendor)
                {
                    if (m_vendors == null)
                    {
                        m_vendors = FetchEntityList(EntityType.Vendor);
                        // Vendors get FullName copied from Name, so the FullName-based building
                        // and matching of list filters works for them too. This runs only on the
                        // first fetch.
                        UpdateFullNameForVendors();
                    }
                    CurrentQBEntities = m_vendors;
                }
                else if (selectedValue == Resources.Class)
                {
                    if (m_classes == null)
                        m_classes = FetchEntityList(EntityType.Class);
                    CurrentQBEntities = m_classes;
                }
                else if (selectedValue == Resources.CustomField)
                {
                    if (m_customFields == null)
                        m_customFields = FetchEntityList(EntityType.DataExtDef);
                    CurrentQBEntities = m_customFields;
                }
                else
                {
                    // Kinds without a list, such as amount or status, show an empty list.
                    CurrentQBEntities = new List<QBEntity>();
                }
                // Reset so the next selection uses its own argument.
                SelectedFilterType = null;
                ShowBusy = false;
            };

            // Returns right after handing off the work, so ShowBusy stays true until the action
            // itself finishes.
            if (IsAsync)
            {
                RunTaskInBackground(action);
                return;

            }

            action();


        }

        #endregion

        /// <summary>
        /// Lets the view lower the busy flag when it abandons a selection.
        /// </summary>
        public void ActionCancelled() => ShowBusy = false;

        #region Private Methods

        private List<QBEntity> FetchEntityList(EntityType entityType, List<string> additionalFields = null)
        {
            // Called before every fetch so the service call runs on a live connection.
            UIManager.MakeCurrentConnectionAlive();
            // The result is placed in a new list owned by this view model, which the caches and
            // vendor name update then work on.
            return new List<QBEntity>(QBGeneralService.FetchEntityList(entityType, additionalFields));
        }

        private void UpdateFullNameForVendors()
        {
            // Expects every entry to be a Vendor; the null-conditional only skips a null list.
            m_vendors?.ForEach(v => (v as Vendor).FullName = (v as Vendor).Name);
        }
        #endregion

        #endregion

        #region Change Events

        /// <summary>
        /// On Add Filter Command
        /// </summary>
        /// <param name="selectedValue"></param>
        private void OnAddFilterCommand(string selectedValue)
        {
            //Validate
            if (!Validate(selectedValue)) return;

            // Custom fields create one filter entity per selected definition, keyed by field name,
            // so several fields can be filtered at once, and all of them get the same
            // CustomFieldKey. Example: picking Size and Color with key Large yields two entities,
            // [Size]/[Large] and [Color]/[Large].
            if (selectedValue == Resources.CustomField)
            {
                foreach (QBEntity qbEntity in SelectedQBEntities)
                {
                    // An earlier filter for the same field name is replaced rather than
                    // duplicated.
                    FilterEntity existingFilterEntity = FilterEntityCollection.FirstOrDefault(x => x.Entity == selectedValue
                            && x.FilterValues.Contains((qbEntity as CustomField).Name));
                    if (existingFilterEntity != null) FilterEntityCollection.Remove(existingFilterEntity);
                    existingFilterEntity = new FilterEntity()
                    {
                        Entity = selectedValue,
                        FilterType = FilterType.Equal,
                        FilterValues = new List<string>(),
                        FilterKeys = new List<string>()
                    };
                    existingFilterEntity.FilterValues.Add((qbEntity as CustomField).Name);
                    existingFilterEntity.FilterKeys.Add(CustomFieldKey);
                    FilterEntityCollection.Add(existingFilterEntity);
                    (qbEntity as CustomField).FieldValue = CustomFieldKey;
                }
                // Returns before NotifyUser, so this path sends no FiltersApplied message.
                return;
            }

            // Other kinds keep at most one entry each, because the previous entry is dropped
            // before the new one is added.
            RemoveExistingFilterEntity(selectedValue);

            FilterEntity filterEntity = null;
            //------------------------------------------------------------------------------------------
            if (selectedValue == Resources.Account
               || selectedValue == Resources.Customer
               || selectedValue == Resources.Employee
               || selectedValue == Resources.Item
               || selectedValue == Resources.Vendor
               || selectedValue == Resources.Class)
            {
                filterEntity = new FilterEntity()
                {
                    Entity = selectedValue,
                    FilterType = FilterType.Equal,
                    FilterValues = new List<string>()
                };
                // FullName is stored because SelectFilters later matches on FullName to restore
                // the picks.
                filterEntity.FilterValues.AddRange(SelectedQBEntities.Select(x => (x as ListEntity).FullName));
            }
            //------------------------------------------------------------------------------------------
            else if (selectedValue == Resources.RefNo)
            {
                filterEntity = new FilterEntity()
                {
                    Entity = selectedValue,
                    FilterType = FilterType.Range,
                    FilterValues = new List<string>()
                };
                // Order matters: SelectFilters reads index 0 as From and index 1 as To.
                filterEntity.FilterValues.Add(FromRefNoValue);
                filterEntity.FilterValues.Add(ToRefNoValue);
            }
            //------------------------------------------------------------------------------------------
            else if (selectedValue == Resources.Amount)
            {
                filterEntity = new FilterEntity()
                {
                    Entity = selectedValue,
                    FilterType = AmountFiterType,
                    FilterValues = new List<string>()
                };
                // Amounts are passed through decimal, and an empty box becomes 0. Validate has
                // already checked that each non-empty box it reads parses. Example, under a
                // culture with a dot separator: From empty and To "250.5" store ["0", "250.5"].
                if (AmountFiterType == FilterType.Equal
                    || AmountFiterType == FilterType.GreaterThanEqual
                    || AmountFiterType == FilterType.LessThanEqual)
                    filterEntity.FilterValues.Add(string.Format($"{(String.IsNullOrEmpty(SingleAmountValue) ? 0: Decimal.Parse(SingleAmountValue))}"));
                else
                {
                    filterEntity.FilterValues.Add(string.Format($"{(String.IsNullOrEmpty(FromRangeValue) ? 0 : Decimal.Parse(FromRangeValue))}"));
                    filterEntity.FilterValues.Add(string.Format($"{(String.IsNullOrEmpty(ToRangeValue) ? 0 : Decimal.Parse(ToRangeValue))}"));
                }
            }
            else if (selectedValue == Resources.Status)
            {
                filterEntity = new FilterEntity()
                {
                    Entity = selectedValue,
                    FilterType = FilterType.Equal,
                    FilterValues = new List<string>()
                };

                filterEntity.FilterValues.Add(Status);
            }
            else if (selectedValue == Resources.ActiveStatus)
            {
                filterEntity = new FilterEntity()
                {
                    Entity = selectedValue,
                    FilterType = FilterType.Equal,
                    FilterValues = new List<string>()
                };

                filterEntity.FilterValues.Add(ActiveStatus.ToString());
            }
            else if(selectedValue == Resources.PendingStatus)
            {
                filterEntity = new FilterEntity()
                {
                    Entity = selectedValue,
                    FilterType = FilterType.Equal,
                    FilterValues = new List<string>()
                };

                filterEntity.FilterValues.Add(PendingStatus.ToString());
            }
            // A kind not handled above leaves filterEntity null. Only the old entry is then
            // removed, and the message is still sent.
            if (filterEntity != null) FilterEntityCollection.Add(filterEntity);
            // Tells MainViewModel that the set of filters changed.
            NotifyUser();
        }

        /// <summary>
        /// Only list kinds, reference number, status and amount are checked; the two statuses
        /// always pass, since their inputs have defaults.
        /// </summary>
        private bool Validate(string selectedValue)
        {

            // Starts true, and only the failed checks below turn it false, so any non-empty kind
            // not listed here passes.
            bool validate = true;

            if (string.IsNullOrEmpty(selectedValue)) validate = false;

            else if (selectedValue == Resources.Account
                || selectedValue == Resources.Customer
                || selectedValue == Resources.Employee
                || selectedValue == Resources.Item
                || selectedValue == Resources.Vendor
                || selectedValue == Resources.Class
                || selectedValue == Resources.CustomField)
            {
                // List kinds and custom fields need at least one picked entity.
                if (SelectedQBEntities.Count == 0) validate = false;
            }

            else if (selectedValue == Resources.RefNo)
            {
                // Both ends of the reference range are required, and their content is not checked
                // further.
                if (string.IsNullOrEmpty(FromRefNoValue) || string.IsNullOrEmpty(ToRefNoValue)) validate = false;
            }
            else if (selectedValue == Resources.Status)
            {
                if (string.IsNullOrEmpty(Status)) validate = false;
            }
            else if (selectedValue == Resources.Amount)
            {
                // Only the boxes that the filter type reads must hold a number or be empty.
                bool single = AmountFiterType == FilterType.Equal
                    || AmountFiterType == FilterType.GreaterThanEqual
                    || AmountFiterType == FilterType.LessThanEqual;
                // Example: with a range type, From "abc" fails, while From empty and To "10"
                // passes and is later stored as ["0", "10"].
                foreach (string value in single ? new[] { SingleAmountValue } : new[] { FromRangeValue, ToRangeValue })
                    if (!string.IsNullOrEmpty(value) && !decimal.TryParse(value, out decimal amount)) validate = false;
            }

            return validate;

        }

        /// <summary>
        /// Sending with a target type delivers the message only to MainViewModel recipients, so
        /// this view model's own string registration does not receive it.
        /// </summary>
        private void NotifyUser() => MessengerInstance.Send<string, MainViewModel>(Resources.FiltersApplied);


        private void RemoveExistingFilterEntity(string selectedValue)
        {

            // Removes only the first entry for the kind; the add path keeps one entry per kind
            // other than custom fields.
            FilterEntity existingFilterEntity = FilterEntityCollection.FirstOrDefault(x => x.Entity == selectedValue);
            if (existingFilterEntity != null) FilterEntityCollection.Remove(existingFilterEntity);
        }

        private void OnRemoveSelectedFilters(FilterEntity selectedFilterEntity)
        {
            // Removes only the given entry; the entity caches and current picks stay as they are,
            // and no message is sent.
            FilterEntityCollection.Remove(selectedFilterEntity);
        }


        private void OnClearFilters()
        {
            // Clears the added filters but keeps the available kinds, whereas ClearFilterControl
            // empties both.
            FilterEntityCollection.Clear();
        }

        private void ClearFilterControl()
        {
            FilterEntityCollection.Clear();
            FilterCollection.Clear();
        }



        /// <summary>
        /// Maps the entity name to an EntityType and stores it in m_entityType for
        /// GetAccountsApplicable, then returns a fresh list of the filter kinds that entity
        /// supports. Types with only a break, and any unknown type, get an empty list, and search
        /// is still enabled for them.
        /// </summary>
        private ObservableCollection<string> GetFilterCollection(string entity)
        {
            // Get Entity Type
            m_entityType = Constants.ConvertToEntity(entity);
            ObservableCollection<string> availableFilterCollection = new ObservableCollection<string>();
            switch (m_entityType)
            {
                case EntityType.Invoice:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.Customer);
                    availableFilterCollection.Add(Resources.RefNo);
                    availableFilterCollection.Add(Resources.Status);
                    break;

                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                case EntityType.Charge:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.Customer);
                    availableFilterCollection.Add(Resources.RefNo);
                    break;

                case EntityType.SalesOrder:
                    availableFilterCollection.Add(Resources.Customer);
                    availableFilterCollection.Add(Resources.RefNo);
                    break;

                case EntityType.Deposit:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.Customer);
                    availableFilterCollection.Add(Resources.Employee);
                    availableFilterCollection.Add(Resources.Vendor);
                    break;

                case EntityType.JournalEntry:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.Customer);
                    availableFilterCollection.Add(Resources.Employee);
                    availableFilterCollection.Add(Resources.RefNo);
                    availableFilterCollection.Add(Resources.Vendor);
                    break;

                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.Employee);
                    availableFilterCollection.Add(Resources.RefNo);
                    availableFilterCollection.Add(Resources.Vendor);
                    break;

                case EntityType.PurchaseOrder:
                    availableFilterCollection.Add(Resources.Employee);
                    availableFilterCollection.Add(Resources.RefNo);
                    availableFilterCollection.Add(Resources.Vendor);
                    break;

                case EntityType.Bill:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.RefNo);
                    availableFilterCollection.Add(Resources.Vendor);
                    break;

                case EntityType.VendorCredit:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.RefNo);
                    availableFilterCollection.Add(Resources.Vendor);
                    break;

                case EntityType.InventoryAdjustment:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.Item);
                    availableFilterCollection.Add(Resources.RefNo);
                    break;

                case EntityType.ItemReceipt:
                    availableFilterCollection.Add(Resources.Account);
                    availableFilterCollection.Add(Resources.Customer);
                    availableFilterCollection.Add(Resources.RefNo);
                    break;

                // Customers and vendors are the only types offered the amount filter.
                case EntityType.Customer:
                case EntityType.Vendor:
                    availableFilterCollection.Add(Resources.ActiveStatus);
                    availableFilterCollection.Add(Resources.Amount);
                    availableFilterCollection.Add(Resources.Class);
                    break;

                case EntityType.ItemInventory:
                case EntityType.ItemService:
                    availableFilterCollection.Add(Resources.Class);
                    break;
                case EntityType.ItemPayment:
                    availableFilterCollection.Add(Resources.ActiveStatus);
                    availableFilterCollection.Add(Resources.Class);
                    break;
                case EntityType.ItemSites:
                    availableFilterCollection.Add(Resources.Item);
                    break;
                case EntityType.Item:
                case EntityType.Employee:
                    availableFilterCollection.Add(Resources.ActiveStatus);
                    break;
                case EntityType.BuildAssembly:
                    // BuildAssembly is the only type offered the pending status filter.
                    availableFilterCollection.Add(Resources.PendingStatus);
                    break;
                case EntityType.BillPayment:
                    break;
                case EntityType.TimeTracking:
                    break;
                case EntityType.BankStatement:
                    break;
                case EntityType.CreditCardStatement:
                    break;
                case EntityType.TransferInventory:
                    break;
                case EntityType.Transfer:
                    break;
                case EntityType.VehicleMileage:
                    break;
                case EntityType.CustomField:
                    break;
                case EntityType.DataExtDef:
                    break;
                case EntityType.BillPaymentCheck:
                    break;
                case EntityType.BillPaymentCreditCard:
                    break;
                case EntityType.Class:
                    break;
                case EntityType.Account:
                    break;
                case EntityType.Currency:
                    break;
                case EntityType.ItemInventoryAssembly:
                    break;
                case EntityType.ItemDiscount:
                    break;
                case EntityType.ItemFixedAsset:
                    break;
                case EntityType.ItemSalesTax:
                    break;
                case EntityType.ItemSalesTaxGroup:
                    break;
                case EntityType.OtherName:
                    break;
                case EntityType.PriceLevel:
                    break;
                case EntityType.ItemNonInventory:
                    break;
                default:
                    break;
            }
            return availableFilterCollection;
        }

        /// <summary>
        /// Narrows m_accounts by AccountType for the entity type last set by GetFilterCollection.
        /// The result is stored in m_accountsApplicable, which SelectFilters matches against, and
        /// m_accounts must be fetched before this is called.
        /// </summary>
        private List<QBEntity> GetAccountsApplicable()
        {
            m_accountsApplicable = new List<QBEntity>();
            switch (m_entityType)
            {
                case EntityType.Invoice:
                case EntityType.Charge:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                    // An account is kept only when its AccountType string equals this Resources
                    // value exactly.
                    m_accountsApplicable = m_accounts.FindAll(x => (x as Account).AccountType == Resources.IncomeExpenesAccountList);
                    break;
                case EntityType.Bill:
                case EntityType.VendorCredit:
                case EntityType.ItemReceipt:
                    m_accountsApplicable = m_accounts.FindAll(x => (x as Account).AccountType == Resources.IncomeExpenesAccountList);
                    break;
                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                    // Here the applicable list is the full account list itself, not a copy.
                    m_accountsApplicable = m_accounts;
                    break;
                case EntityType.Deposit:
                case EntityType.Check:
                    m_accountsApplicable = m_accounts.FindAll(x => (x as Account).AccountType == Resources.AssetsLiabilitiesAccountList);
                    break;
                case EntityType.JournalEntry:
                case EntityType.InventoryAdjustment:
                    m_accountsApplicable = m_accounts;
                    break;
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                    m_accountsApplicable = m_accounts.FindAll(x => (x as Account).AccountType == Resources.IncomeExpenesAccountList);
                    break;
                // Other entity types keep the new empty list, so no accounts are offered.
                default:
                    break;
            }
            return m_accountsApplicable;

        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Message handler registered in the constructor. It receives an entity name and rebuilds
        /// the panel for it through UIManager.RunTaskInUIBackground.
        /// </summary>
        private void GetFilterValues(string entity)
        {
            Action action = () =>
            {
                // Old filters are cleared first because they belong to the previous entity, and
                // this also happens when the new value is empty.
                ClearFilterControl();
                AfterClearFilterControl?.Invoke();
                if (!string.IsNullOrEmpty(entity) && entity != Resources.PleaseSelect)
                {
                    // Assigning a new collection raises the property change, so bound lists pick
                    // up the new kinds.
                    FilterCollection = GetFilterCollection(entity);
                    EnableSearch = true;
                }
                else
                {
                    EnableSearch = false;
                }
            };
            UIManager.RunTaskInUIBackground(action);
        }
        #endregion
    }
}
