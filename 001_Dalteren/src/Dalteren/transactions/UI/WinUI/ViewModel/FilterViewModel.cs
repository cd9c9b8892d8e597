/*
 * Keeps the state behind a filter panel: which filter kinds fit the chosen record type, the list
 * records a user can pick from, and the filters built so far. A string message from the messenger
 * clears everything. For a named record type other than "Other", it then fills FilterCollection
 * through GetFilterCollection, which also stores the record type that GetAccountsApplicable later
 * uses to narrow accounts. Picking a filter kind runs OnListViewSelectedCommand, which fetches
 * that list once and caches it. AddFilterCommand validates the inputs and writes them as a
 * FilterEntity into FilterEntityCollection, and SelectFilters loads a saved FilterEntity back into
 * the inputs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class FilterViewModel : ViewModelBaseEx
    {
        private readonly SystemLogger logger;

        /// <summary>
        /// Per-kind caches, each filled by FetchEntityList the first time its kind is picked and
        /// never reset afterwards, so a later pick reuses the same list objects.
        /// </summary>
        List<QBEntity> m_accounts;
        /// <summary>
        /// The subset of m_accounts that fits m_entityType. GetAccountsApplicable rebuilds it on
        /// every accounts pick, and SelectFilters matches saved account names against it, so
        /// account filters can only be restored after accounts have been picked once.
        /// </summary>
        List<QBEntity> m_accountsApplicable;
        List<QBEntity> m_customers;
        List<QBEntity> m_employees;
        List<QBEntity> m_items;
        List<QBEntity> m_vendors;
        List<QBEntity> m_classes;
        List<QBEntity> m_customFields;

        /// <summary>
        /// The list the user is currently choosing from. It is the cached list itself, not a copy,
        /// except for accounts, where it is the filtered subset.
        /// </summary>
        List<QBEntity> m_currentQBEntities;
        /// <summary>
        /// Created once in the constructor. OnListViewSelectedCommand empties it in place, while
        /// SelectFilters replaces it through the property.
        /// </summary>
        List<QBEntity> m_selectedQBEntities;
        FilterType m_filterType;
        ObservableCollection<ExportService.Filters.FilterEntity> m_filterEntityCollection;
        ObservableCollection<string> m_filterCollection;

        /// <summary>
        /// Raw text from the input boxes. OnAddFilterCommand turns it into filter values, and
        /// SelectFilters writes saved values back into it.
        /// </summary>
        string m_singleAmountValue;
        string m_fromRangeValue;
        string m_toRangeValue;
        string m_fromRefNoValue;
        string m_toRefNoValue;
        string m_status;
        /// <summary>
        /// The value that OnAddFilterCommand stamps on each chosen custom field, and which
        /// SelectFilters reads back from the first filter key.
        /// </summary>
        string m_customFieldKey;
        ActiveStatus m_activeStatus;
        PendingStatus m_pendingStatus;
        /// <summary>
        /// Set only by GetFilterCollection and read by GetAccountsApplicable, so accounts are
        /// narrowed by the record type of the latest clear message.
        /// </summary>
        EntityType m_entityType;

        bool m_enableSearch;

        /// <summary>
        /// Raised after the filters have been cleared and before FilterCollection is rebuilt,
        /// inside the action that ClearFilterControl(string) passes to RunTaskInUIBackground.
        /// </summary>
        public event Action AfterClearFilterControl;

        /// <summary>
        /// When this is set, it overrides the argument of the next list-selection command and is
        /// then reset to null, so it applies to one selection only.
        /// </summary>
        public string SelectedFilterType { get; set; }

        /// <summary>
        /// True by default; when false, OnListViewSelectedCommand fetches lists on the calling
        /// thread.
        /// </summary>
        public bool IsAsync { get; set; }

        public bool EnableSearch
        {
            get { return m_enableSearch; }
            set
            {
                Set(() => EnableSearch, ref m_enableSearch, value);
            }
        }

        public List<QBEntity> CurrentQBEntities
        {
            get { return m_currentQBEntities; }
            set
            {
                Set(() => CurrentQBEntities, ref m_currentQBEntities, value);
            }
        }

        public List<QBEntity> SelectedQBEntities
        {
            get { return m_selectedQBEntities; }
            set
            {
                Set(() => SelectedQBEntities, ref m_selectedQBEntities, value);
            }
        }

        /// <summary>
        /// Decides how Amount values are read: Equal, GreaterThanEqual and LessThanEqual use
        /// SingleAmountValue, and any other type uses the From/To pair.
        /// </summary>
        public FilterType AmountFiterType
        {
            get { return m_filterType; }
            set
            {
                Set(() => AmountFiterType, ref m_filterType, value);
            }
        }

        /// <summary>
        /// The filters built so far, with at most one entry for each non-custom kind and one for
        /// each custom field name, because adding a filter first removes the matching entry.
        /// </summary>
        public ObservableCollection<ExportService.Filters.FilterEntity> FilterEntityCollection
        {
            get { return m_filterEntityCollection; }
            set
            {
                Set(() => FilterEntityCollection, ref m_filterEntityCollection, value);
            }
        }

        /// <summary>
        /// The filter kinds offered for the current record type, in the order GetFilterCollection
        /// adds them.
        /// </summary>
        public ObservableCollection<string> FilterCollection
        {
            get { return m_filterCollection; }
            set
            {
                Set(() => FilterCollection, ref m_filterCollection, value);
            }
        }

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

        /// <summary>
        /// A free-text status; Validate only requires that it is not empty.
        /// </summary>
        public string Status
        {
            get { return m_status; }
            set
            {
                Set(() => this.Status, ref m_status, value);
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
            get
            { return m_activeStatus; }

            set { Set(() => ActiveStatus, ref m_activeStatus, value); }
        }

        public PendingStatus PendingStatus
        {
            get
            { return m_pendingStatus; }

            set { Set(() => PendingStatus, ref m_pendingStatus, value); }
        }

        public System.Windows.Input.ICommand ListViewSelectedCommand { get; private set; }
        public System.Windows.Input.ICommand AddFilterCommand { get; private set; }
        public System.Windows.Input.ICommand RemoveSelectedFilters { get; private set; }
        public System.Windows.Input.ICommand ClearFilters { get; private set; }

        /// <summary>
        /// Registers for string messages before any state exists, creates the collections, wires
        /// the commands, and turns on background fetching.
        /// </summary>
        public FilterViewModel()
        {
            logger = SystemLogger.getLogger(typeof(FilterViewModel));
            // Any string message delivered to this recipient clears the panel through
            // ClearFilterControl(string); NotifyUser sends its message only to MainViewModel
            // instances, so this view model never receives its own notice.
            MessengerInstance.Register<string>(this, ClearFilterControl);
            m_filterEntityCollection = new ObservableCollection<ExportService.Filters.FilterEntity>();
            m_filterCollection = new ObservableCollection<string>();
            ListViewSelectedCommand = new RelayCommand<string>(OnListViewSelectedCommand);
            AddFilterCommand = new RelayCommand<string>(OnAddFilterCommand);
            RemoveSelectedFilters = new RelayCommand<ExportService.Filters.FilterEntity>(OnRemoveSelectedFilters);
            ClearFilters = new RelayCommand(OnClearFilters);
            m_selectedQBEntities = new List<QBEntity>();
            this.IsAsync = true;
        }

        /// <summary>
        /// Loads a saved filter back into the panel's inputs. List kinds match only if their cache
        /// is already loaded, and otherwise the selection is left as it was. Entity names that
        /// match no branch are ignored.
        /// </summary>
        public void SelectFilters(ExportService.Filters.FilterEntity filterEntity)
        {
            string entity = filterEntity.Entity;
            if (entity == TransactionConstants.ACCOUNTS)
            {
                if (m_accountsApplicable != null)
                {
                    SelectedQBEntities = GetSelectedQBEntities(m_accountsApplicable, filterEntity);
                }
            }
            else if (entity == TransactionConstants.CUSTOMER)
            {
                if (m_customers != null)
                {
                    SelectedQBEntities = GetSelectedQBEntities(m_customers, filterEntity);
                }
            }
            else if (entity == TransactionConstants.EMPLOYEE)
            {
                if (m_employees != null)
                {
                    SelectedQBEntities = GetSelectedQBEntities(m_employees, filterEntity);
                }
            }
            else if (entity == TransactionConstants.ITEM)
            {
                if (m_items != null)
                {
                    SelectedQBEntities = GetSelectedQBEntities(m_items, filterEntity);
                }
            }
            else if (entity == TransactionConstants.VENDOR)
            {
                if (m_vendors != null)
                {
                    SelectedQBEntities = GetSelectedQBEntities(m_vendors, filterEntity);
                }
            }
            else if (entity == TransactionConstants.CLASS)
            {
                if (m_classes != null)
                {
                    SelectedQBEntities = GetSelectedQBEntities(m_classes, filterEntity);
                }
            }
            else if (entity == "Custom Field")
            {
                if (m_customFields != null)
                {
                    // A custom field is selected only if both its Name is among the saved values
                    // and its current FieldValue is among the saved keys, which OnAddFilterCommand
                    // arranges by stamping FieldValue when the filter is added.
                    SelectedQBEntities = m_customFields.Where(x => filterEntity.FilterValues.Contains((x as CustomField).Name) && filterEntity.FilterKeys.Contains((x as CustomField).FieldValue)).ToList();
                    // Only the first key is restored, which matches the single key that
                    // OnAddFilterCommand stores for each custom field filter.
                    CustomFieldKey = filterEntity.FilterKeys[0];
                }
            }
            else if (entity == "Amount")
            {
                // The filter type is set before the values, so the property picks which boxes to
                // fill; a range filter is expected to carry two values, a single-value filter one.
                AmountFiterType = filterEntity.FilterType;
                if (AmountFiterType == FilterType.Equal || AmountFiterType == FilterType.GreaterThanEqual || AmountFiterType == FilterType.LessThanEqual)
                {
                    SingleAmountValue = filterEntity.FilterValues[0];
                }
                else
                {
                    FromRangeValue = filterEntity.FilterValues[0];
                    ToRangeValue = filterEntity.FilterValues[1];
                }
            }
            else if (entity == TransactionConstants.REF_NUMBER)
            {
                // A reference-number filter always holds exactly two values, from and to, as
                // OnAddFilterCommand writes them.
                FromRefNoValue = filterEntity.FilterValues[0];
                ToRefNoValue = filterEntity.FilterValues[1];
            }
            else if (entity == "Status")
            {
                Status = filterEntity.FilterValues[0];
            }
            else if (entity == "Active Status")
            {
                // The parse ignores case, so a saved "active" or "Active" both restore the same
                // member; text that names no member makes Enum.Parse throw.
                ActiveStatus = (ActiveStatus)Enum.Parse(typeof(ActiveStatus), filterEntity.FilterValues[0], true);
            }
            else if (entity == TransactionConstants.PENDING_STATUS)
            {
                PendingStatus = (PendingStatus)Enum.Parse(typeof(PendingStatus), filterEntity.FilterValues[0], true);
            }
        }

        /// <summary>
        /// Each entity is cast to ListEntity, so a list item that is not a ListEntity yields a null
        /// from the cast and throws when FullName is read.
        /// </summary>
        private List<QBEntity> GetSelectedQBEntities(List<QBEntity> currentQBEntities, ExportService.Filters.FilterEntity filterEntity)
        {
            // This matches on FullName, which is what OnAddFilterCommand stores in FilterValues.
            return currentQBEntities.Where(x => filterEntity.FilterValues.Contains((x as ListEntity).FullName)).ToList();
        }


        /// <summary>
        /// Shows the busy flag, then fills CurrentQBEntities for the chosen filter kind. The lists
        /// are fetched lazily and cached, and the work runs on a background task unless IsAsync is
        /// false.
        /// </summary>
        private void OnListViewSelectedCommand(string selectedValue)
        {
            ShowBusy = true;
            var action = new Action(() =>
            {
                // SelectedFilterType is read inside the action, so its value at the time the
                // action runs wins over the command argument.
                if (SelectedFilterType != null)
                {
                    selectedValue = SelectedFilterType;
                }
                // The clear happens in place, so code that holds SelectedQBEntities sees it empty
                // without a property-change notice.
                m_selectedQBEntities.Clear();
                if (selectedValue == TransactionConstants.ACCOUNTS)
                {
                    // Accounts are fetched with the account-type field so that
                    // GetAccountsApplicable can filter on AccountType.
                    if (m_accounts == null)
                    {
                        var additionalFields = new List<string>() { TransactionConstants.ACCOUNT_TYPE };
                        m_accounts = FetchEntityList(EntityType.Account, additionalFields);
                    }
                    // Accounts are narrowed again on every pick, so a change of record type
                    // through a clear message takes effect without fetching again.
                    CurrentQBEntities = GetAccountsApplicable();
                }
                else if (selectedValue == TransactionConstants.CUSTOMER)
                {
                    if (m_customers == null)
                    {
                        m_customers = FetchEntityList(EntityType.Customer);
                    }
                    CurrentQBEntities = m_customers;
                }
                else if (selectedValue == TransactionConstants.EMPLOYEE)
                {
                    if (m_employees == null)
                    {
                        m_employees = FetchEntityList(EntityType.Employee);
                    }
                    CurrentQBEntities = m_employees;
                }
                else if (selectedValue == TransactionConstants.ITEM)
                {
                    if (m_items == null)
                    {
                        m_items = FetchEntityList(EntityType.Item);
                    }
                    CurrentQBEntities = m_items;
                }
                else if (selectedValue == TransactionConstants.VENDOR)
                {
                    if (m_vendors == null)
                    {
                        m_vendors = FetchEntityList(EntityType.Vendor);
                        // This runs only on the first fetch, so the name copy happens once for the
                        // cached vendor list.
                        UpdateFullNameForVendors();
                    }
                    CurrentQBEntities = m_vendors;
                }
                else if (selectedValue == TransactionConstants.CLASS)
                {
                    if (m_classes == null)
                    {
                        m_classes = FetchEntityList(EntityType.Class);
                    }
                    CurrentQBEntities = m_classes;
                }
                else if (selectedValue == "Custom Field")
                {
                    if (m_customFields == null)
                    {
                        m_customFields = FetchEntityList(EntityType.DataExtDef);
                    }
                    CurrentQBEntities = m_customFields;
                }
                else
                {
                    // Any other kind, such as Amount or Status, has no list, so an empty list
                    // clears the picker.
                    CurrentQBEntities = new List<QBEntity>();
                }
                // Both resets sit inside the action, so they happen only after the list has been
                // assigned, whether the action ran in the background or inline.
                this.SelectedFilterType = null;
                this.ShowBusy = false;
            });
            if (IsAsync)
            {
                RunTaskInBackground(() => { action(); });
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Clears the busy flag that OnListViewSelectedCommand set, for callers that abandon a
        /// selection.
        /// </summary>
        public void ActionCancelled()
        {
            ShowBusy = false;
        }

        /// <summary>
        /// Keeps the connection alive before each fetch and copies the service result into a List
        /// that the caches can hold.
        /// </summary>
        private List<QBEntity> FetchEntityList(EntityType entityType, List<string> additionalFields = null)
        {

            UIManager.MakeCurrentConnectionAlive();
            return QBService.QBGeneralService.FetchEntityList(entityType, additionalFields).ToList();
        }

        /// <summary>
        /// Every vendor is cast to Vendor, so the cache is expected to hold only Vendor objects.
        /// </summary>
        private void UpdateFullNameForVendors()
        {
            if (m_vendors != null)
            {
                // FullName is copied from Name so that the FullName stored by OnAddFilterCommand
                // equals the vendor's Name.
                m_vendors.ForEach(v => (v as Vendor).FullName = (v as Vendor).Name);
            }
        }

        /// <summary>
        /// Turns the current inputs for one filter kind into a FilterEntity, replacing any earlier
        /// entry of that kind, and then tells MainViewModel that filters were applied. If Validate
        /// fails, nothing changes.
        /// </summary>
        private void OnAddFilterCommand(string selectedValue)
        {
            if (!Validate(selectedValue))
            {
                return;
            }
            // Custom fields get one filter per field name rather than one per kind, so adding a
            // field replaces only the entry with the same name. This branch returns before
            // NotifyUser.
            if (selectedValue == "Custom Field")
            {
                foreach (var qbEntity in this.SelectedQBEntities)
                {
                    var tempEntity = FilterEntityCollection.FirstOrDefault(x => x.Entity == selectedValue && x.FilterValues.Contains((qbEntity as CustomField).Name));
                    if (tempEntity != null)
                    {
                        FilterEntityCollection.Remove(tempEntity);
                    }
                    // Each entry holds the field name as its single value and the current
                    // CustomFieldKey as its single key. The field's FieldValue is then set to the
                    // same key so that SelectFilters can match both.
                    tempEntity = new ExportService.Filters.FilterEntity() { Entity = selectedValue, FilterType = FilterType.Equal, FilterValues = new List<string>(), FilterKeys = new List<string>() };
                    tempEntity.FilterValues.Add((qbEntity as CustomField).Name);
                    tempEntity.FilterKeys.Add(this.CustomFieldKey);
                    FilterEntityCollection.Add(tempEntity);
                    (qbEntity as CustomField).FieldValue = this.CustomFieldKey;
                }
                return;
            }
            // Runs before the branch is chosen, so for a kind that matches no branch any old entry
            // is still removed, no new one is added, and the notice is still sent.
            RemoveExistingFilterEntity(selectedValue);
            ExportService.Filters.FilterEntity tempFilterEntity = null;
            if (selectedValue == TransactionConstants.ACCOUNTS || selectedValue == TransactionConstants.CUSTOMER || selectedValue == TransactionConstants.EMPLOYEE || selectedValue == TransactionConstants.ITEM || selectedValue == TransactionConstants.VENDOR || selectedValue == TransactionConstants.CLASS)
            {
                tempFilterEntity = new ExportService.Filters.FilterEntity() { Entity = selectedValue, FilterType = FilterType.Equal, FilterValues = new List<string>() };
                // All selected names go into one entry with Equal. For example, choosing two
                // customers gives FilterValues with both of their FullNames.
                tempFilterEntity.FilterValues.AddRange(this.SelectedQBEntities.Select(x => (x as ListEntity).FullName));
            }
            else if (selectedValue == TransactionConstants.REF_NUMBER)
            {
                // Validate has already required both reference numbers, so this range always
                // stores two non-empty strings.
                tempFilterEntity = new ExportService.Filters.FilterEntity() { Entity = selectedValue, FilterType = FilterType.Range, FilterValues = new List<string>() };
                tempFilterEntity.FilterValues.Add(this.FromRefNoValue);
                tempFilterEntity.FilterValues.Add(this.ToRefNoValue);
            }
            else if (selectedValue == "Amount")
            {
                tempFilterEntity = new ExportService.Filters.FilterEntity() { Entity = selectedValue, FilterType = AmountFiterType, FilterValues = new List<string>() };

                if (AmountFiterType == FilterType.Equal || AmountFiterType == FilterType.GreaterThanEqual || AmountFiterType == FilterType.LessThanEqual)
                {
                    // Amounts are stored with two decimals, so "12.5" becomes "12.50", and an
                    // empty box becomes "0.00". decimal.Parse uses the current culture; text that
                    // is not a number is rejected by Validate.
                    tempFilterEntity.FilterValues.Add(string.Format("{0:0.00}", string.IsNullOrEmpty(SingleAmountValue) ? 0 : decimal.Parse(SingleAmountValue)));
                }
                else
                {
                    // Each end of the range is formatted on its own, so an empty From box with To
                    // "100" gives the values "0.00" and "100.00".
                    tempFilterEntity.FilterValues.Add(string.Format("{0:0.00}", string.IsNullOrEmpty(FromRangeValue) ? 0 : decimal.Parse(FromRangeValue)));
                    tempFilterEntity.FilterValues.Add(string.Format("{0:0.00}", string.IsNullOrEmpty(ToRangeValue) ? 0 : decimal.Parse(ToRangeValue)));
                }
            }
            else if (selectedValue == "Status")
            {
                tempFilterEntity = new ExportService.Filters.FilterEntity() { Entity = selectedValue, FilterType = FilterType.Equal, FilterValues = new List<string>() };
                tempFilterEntity.FilterValues.Add(this.Status);
            }
            else if (selectedValue == "Active Status")
            {
                tempFilterEntity = new ExportService.Filters.FilterEntity() { Entity = selectedValue, FilterType = FilterType.Equal, FilterValues = new List<string>() };
                tempFilterEntity.FilterValues.Add(this.ActiveStatus.ToString());
            }
            else if (selectedValue == TransactionConstants.PENDING_STATUS)
            {
                tempFilterEntity = new ExportService.Filters.FilterEntity() { Entity = selectedValue, FilterType = FilterType.Equal, FilterValues = new List<string>() };
                tempFilterEntity.FilterValues.Add(this.PendingStatus.ToString());
            }
            // Stays null only for a kind that no branch above handles.
            if (tempFilterEntity != null)
            {
                FilterEntityCollection.Add(tempFilterEntity);
            }
            NotifyUser();
        }

        /// <summary>
        /// Active Status and Pending Status are never rejected here, because only list
        /// selections, reference numbers, amounts and Status are checked.
        /// </summary>
        private bool Validate(string selectedValue)
        {
            var valid = true;
            // A null or empty kind is rejected before any input is checked.
            if (string.IsNullOrEmpty(selectedValue))
            {
                valid = false;
            }
            else if (selectedValue == "Custom Field" || selectedValue == TransactionConstants.ACCOUNTS || selectedValue == TransactionConstants.CUSTOMER || selectedValue == TransactionConstants.EMPLOYEE || selectedValue == TransactionConstants.ITEM || selectedValue == TransactionConstants.VENDOR || selectedValue == TransactionConstants.CLASS)
            {
                // List kinds and custom fields need at least one picked record.
                if (this.SelectedQBEntities.Count == 0)
                {
                    valid = false;
                }
            }
            else if (selectedValue == TransactionConstants.REF_NUMBER)
            {
                if (string.IsNullOrEmpty(this.FromRefNoValue) || string.IsNullOrEmpty(this.ToRefNoValue))
                {
                    valid = false;
                }
            }
            else if (selectedValue == "Status")
            {
                if (string.IsNullOrEmpty(this.Status))
                {
                    valid = false;
                }
            }
            else if (selectedValue == "Amount")
            {
                // The same filter-type split that OnAddFilterCommand uses decides whether one
                // amount or both ends of the range are checked.
                if (AmountFiterType == FilterType.Equal || AmountFiterType == FilterType.GreaterThanEqual || AmountFiterType == FilterType.LessThanEqual)
                {
                    valid = IsAmountValue(this.SingleAmountValue);
                }
                else
                {
                    valid = IsAmountValue(this.FromRangeValue) && IsAmountValue(this.ToRangeValue);
                }
            }
            return valid;
        }

        /// <summary>
        /// An empty box counts as valid here, and OnAddFilterCommand then writes it as "0.00";
        /// otherwise the text must parse as a decimal in the current culture, which matches the
        /// decimal.Parse used later.
        /// </summary>
        private static bool IsAmountValue(string value)
        {
            decimal parsed;
            return string.IsNullOrEmpty(value) || decimal.TryParse(value, out parsed);
        }

        /// <summary>
        /// The two type arguments send the resource text only to registered MainViewModel
        /// recipients.
        /// </summary>
        private void NotifyUser()
        {
            MessengerInstance.Send<string, MainViewModel>(Resources.FiltersApplied);
        }

        /// <summary>
        /// Removes only the first entry whose Entity matches; for non-custom kinds there is at most
        /// one, because every add goes through this removal first.
        /// </summary>
        private void RemoveExistingFilterEntity(string selectedValue)
        {
            var tempFilterEntity = FilterEntityCollection.FirstOrDefault(x => x.Entity == selectedValue);
            if (tempFilterEntity != null)
            {
                FilterEntityCollection.Remove(tempFilterEntity);
            }
        }

        /// <summary>
        /// Removes the exact object passed in; the object is taken as it stands, with no null check
        /// here.
        /// </summary>
        private void OnRemoveSelectedFilters(ExportService.Filters.FilterEntity selectedFilterEntity)
        {
            FilterEntityCollection.Remove(selectedFilterEntity);
        }

        private void OnClearFilters()
        {
            FilterEntityCollection.Clear();
        }

        /// <summary>
        /// Handles the string message registered in the constructor, with the message text taken as
        /// a record-type name. The reset and rebuild run inside an action handed to
        /// UIManager.RunTaskInUIBackground.
        /// </summary>
        private void ClearFilterControl(string entity)
        {
            var action = new Action(() =>
            {
                this.ClearFilterControl();

                if (AfterClearFilterControl != null)
                {
                    AfterClearFilterControl();
                }

                // "Other" and empty names get no filter kinds and turn search off; any other name
                // turns search on, even when GetFilterCollection returns an empty list for it.
                if (!string.IsNullOrEmpty(entity) && entity != "Other")
                {
                    this.FilterCollection = GetFilterCollection(entity);
                    this.EnableSearch = true;
                }
                else
                {
                    this.EnableSearch = false;
                }
            });
            Manager.UIManager.RunTaskInUIBackground(action);
        }

        /// <summary>
        /// Both collections are cleared in place rather than replaced, so bindings to these
        /// collection objects stay attached.
        /// </summary>
        private void ClearFilterControl()
        {
            FilterEntityCollection.Clear();
            FilterCollection.Clear();
        }

        /// <summary>
        /// Maps the record-type name to an EntityType and lists the filter kinds that type
        /// supports. The mapped type is kept in m_entityType as a side effect for account
        /// narrowing, and a type that no case handles gets an empty list.
        /// </summary>
        private ObservableCollection<string> GetFilterCollection(string entity)
        {
            m_entityType = Helpers.Constants.ConvertToEntity(entity);
            var filterTypes = new ObservableCollection<string>();
            switch (m_entityType)
            {
                case EntityType.Invoice:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.CUSTOMER);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    filterTypes.Add("Status");
                    break;
                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                case EntityType.Charge:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.CUSTOMER);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    break;
                case EntityType.SalesOrder:
                    filterTypes.Add(TransactionConstants.CUSTOMER);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    break;
                case EntityType.Deposit:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.CUSTOMER);
                    filterTypes.Add(TransactionConstants.EMPLOYEE);
                    filterTypes.Add(TransactionConstants.VENDOR);
                    break;
                case EntityType.JournalEntry:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.CUSTOMER);
                    filterTypes.Add(TransactionConstants.EMPLOYEE);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    filterTypes.Add(TransactionConstants.VENDOR);
                    break;
                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.EMPLOYEE);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    filterTypes.Add(TransactionConstants.VENDOR);
                    break;
                case EntityType.PurchaseOrder:
                    filterTypes.Add(TransactionConstants.EMPLOYEE);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    filterTypes.Add(TransactionConstants.VENDOR);
                    break;
                case EntityType.Bill:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    filterTypes.Add(TransactionConstants.VENDOR);
                    break;
                case EntityType.VendorCredit:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    filterTypes.Add(TransactionConstants.VENDOR);
                    break;
                case EntityType.InventoryAdjustment:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.ITEM);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    break;
                case EntityType.ItemReceipt:
                    filterTypes.Add(TransactionConstants.ACCOUNTS);
                    filterTypes.Add(TransactionConstants.CUSTOMER);
                    filterTypes.Add(TransactionConstants.REF_NUMBER);
                    break;
                // Customers and vendors are the only types that offer Amount, and BuildAssembly is
                // the only type that offers Pending Status.
                case EntityType.Customer:
                case EntityType.Vendor:
                    filterTypes.Add("Active Status");
                    filterTypes.Add("Amount");
                    filterTypes.Add(TransactionConstants.CLASS);
                    break;
                case EntityType.ItemInventory:
                case EntityType.ItemService:
                    filterTypes.Add(TransactionConstants.CLASS);
                    break;
                case EntityType.ItemPayment:
                    filterTypes.Add("Active Status");
                    filterTypes.Add(TransactionConstants.CLASS);
                    break;
                case EntityType.ItemSites:
                    filterTypes.Add(TransactionConstants.ITEM);
                    break;
                case EntityType.Item:
                case EntityType.Employee:
                    filterTypes.Add("Active Status");
                    break;
                case EntityType.BuildAssembly:
                    filterTypes.Add(TransactionConstants.PENDING_STATUS);
                    break;
            }
            return filterTypes;
        }

        /// <summary>
        /// Picks the accounts that fit the current record type by AccountType and stores them in
        /// m_accountsApplicable. Types that pass through unfiltered share the m_accounts list
        /// itself, and any type not listed gets a new empty list.
        /// </summary>
        private List<QBEntity> GetAccountsApplicable()
        {
            m_accountsApplicable = new List<QBEntity>();
            switch (m_entityType)
            {
                // Each FindAll casts every element to Account, so every account in the cache must
                // be an Account for the filter to run.
                case EntityType.Invoice:
                case EntityType.Charge:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                    m_accountsApplicable = m_accounts.FindAll(x => (x as Account).AccountType == TransactionConstants.ACCOUNTS_RECEIVABLE);
                    break;
                case EntityType.Bill:
                case EntityType.VendorCredit:
                case EntityType.ItemReceipt:
                    m_accountsApplicable = m_accounts.FindAll(x => (x as Account).AccountType == TransactionConstants.ACCOUNTS_PAYABLE);
                    break;
                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                    m_accountsApplicable = m_accounts;
                    break;
                case EntityType.Deposit:
                case EntityType.Check:
                    m_accountsApplicable = m_accounts.FindAll(x => (x as Account).AccountType == TransactionConstants.BANK);
                    break;
                case EntityType.JournalEntry:
                case EntityType.InventoryAdjustment:
                    m_accountsApplicable = m_accounts;
                    break;
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                    m_accountsApplicable = m_accounts.FindAll(x => (x as Account).AccountType == TransactionConstants.CREDIT_CARD);
                    break;
            }
            return m_accountsApplicable;
        }
    }
}
