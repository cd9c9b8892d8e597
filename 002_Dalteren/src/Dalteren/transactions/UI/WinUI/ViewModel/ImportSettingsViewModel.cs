/*
 * Backs the import-settings dialog: the constructor loads the user's stored ImportSetting, keeps a
 * clone of it as PreviousImportSetting, wires the relay commands and fills the custom field,
 * account and sales tax code lists on a background task. ShowDialog hosts an ImportSettingsControl
 * bound to this instance inside a modal RadWindow. Saving runs ClearAccountsNotInQB, then Persist,
 * which saves only when ValidateTabs finds no broken rule and otherwise moves to the tab holding
 * the first error, then UpdateUI, which notifies MainViewModel when certain values differ from the
 * snapshot. A separate lookup section reads a two-column spreadsheet into FileLookups and stores
 * it under the Lookup key.
 */
using Microsoft.Win32;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Parser;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Runtime.CompilerServices;
using Dalteren.transactions.UI.WinUI.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public partial class ImportSettingsViewModel : DialogViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Used by the three fetchers and by OnBrowseCommand to log the exceptions they catch
        /// before telling the user.
        /// </summary>
        private SystemLogger logger;
        /// <summary>
        /// Created once in the constructor; ShowDialog gives it its content and close handler, and
        /// it is closed by OnCancelCommand or by the callback that Persist passes to the save.
        /// </summary>
        private RadWindow m_dialog;

        // Properties
        private bool m_isAdvancedSettingShown;
        private bool m_isShippingDiscountSettingShown;
        private string m_advancedSettingText;
        private string m_shippingDiscountSettingText;
        private ImportSetting m_importSetting;
        private List<CustomField> m_customFields;
        private List<Account> m_accounts;
        private List<SalesTaxCode> m_salesTaxCodes;
        private List<FileLookup> m_fileLookups;
        private string m_lookup;
        private bool m_isBrowseButtonEnabled;
        private List<DateConfig> m_dateConfigurations;
        private bool m_loadedPage;
        /// <summary>
        /// Starts as an empty list, not null, so SwitchTabs and ShowAdvancedSettings can read Count
        /// before ValidateTabs has run.
        /// </summary>
        private List<string> m_validatedFields = new List<string>();
        /// <summary>
        /// Backing field for SettingsTabIndex; its setter derives FooterVisibility from this value.
        /// </summary>
        private int m_tabIndex;
        private Visibility m_hideTabsVisibility;
        private Visibility m_footerVisibility;

        #endregion Private Variables

        #region Constructor

        /// <summary>
        /// My Constructor
        /// </summary>
        public ImportSettingsViewModel()
        {
            this.logger = SystemLogger.getLogger(typeof(ImportSettingsViewModel));
            // One window per view model, built here with a fixed size so ShowDialog only has to
            // attach content and show it.
            m_dialog = new RadWindow();
            m_dialog.ResizeMode = ResizeMode.NoResize;
            // Both panel flags start false, so both toggle texts start with their "show" variants;
            // Navigate and NavigateShippingDiscountSetting keep text and flag in step after that.
            this.m_advancedSettingText = Resources.ShowAdvancedSettings;
            this.m_shippingDiscountSettingText = Resources.ShowShippingDiscountSettings;

            // None of these relay commands is given a can-execute predicate, so the bound buttons
            // are never disabled by the command itself.
            this.NavigationCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.Navigate);
            this.NavigateShippingDiscountSettingCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.NavigateShippingDiscountSetting);
            this.BrowseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OnBrowseCommand);
            this.DownloadCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>(this.OnDownloadCommand);
            this.LookupCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OnLookupCommand);
            this.SampleTemplateCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OnSampleTemplateCommand);
            this.DeleteCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OnDeleteCommand);
            this.CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OnCancelCommand);
            this.SaveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OnSaveCommand);
            this.ClearCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.ClearControls);
            this.CreditCardCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OnCreditCardCommand);
            this.LearnMoreCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.OnLearnMoreCommand);
            // Given an empty list so bindings have a value before LoadData assigns the configured
            // list.
            this.m_dateConfigurations = new List<DateConfig>();

            // The clone is taken before the dialog can edit ImportSetting, so UpdateUI can compare
            // the saved values with the ones the dialog opened with.
            this.ImportSetting = ImportService.Helper.ImportConstantHelper.GetUserImportSetting();
            this.PreviousImportSetting = (ImportSetting)this.ImportSetting.Clone();

            // LoadData makes several service calls, so it runs off the UI thread; the lists it
            // sets are bound through this instance.
            AsyncManager.RunTaskBackground(() =>
            {
                this.LoadData();
            });

            // Adding extra wait time to give better UX experience
            UIManager.RunTaskInUIBackground(2000, new Action(() =>
            {
                m_loadedPage = true;
            }));
        }

        #endregion Constructor

        #region Public Navigation Commands

        public ICommand NavigationCommand { get; set; }

        public ICommand NavigateShippingDiscountSettingCommand { get; set; }

        public ICommand BrowseCommand { get; private set; }

        public ICommand DownloadCommand { get; private set; }

        public ICommand LookupCommand { get; private set; }

        public ICommand SampleTemplateCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand ClearCommand { get; private set; }

        public ICommand CreditCardCommand { get; private set; }

        public ICommand LearnMoreCommand { get; private set; }

        public bool CanContinue { get; private set; }

        public ImportSetting PreviousImportSetting { get; private set; }

        #endregion Public Navigation Commands

        #region Public Data Loading Commands

        /// <summary>
        /// Load Data
        /// </summary>
        public void LoadData()
        {
            // Called before the fetches below, all of which go through the service connection.
            UIManager.MakeCurrentConnectionAlive();
            // Each fetcher catches its own errors, shows them and returns a list anyway, so a
            // failure in one does not stop the later fetches.
            this.CustomFields = this.GetCustomFields();
            // Assigned to the field, not a property, because the three account lists are computed
            // views over it; they are raised explicitly in the UI block below.
            this.m_accounts = this.GetAccounts();
            this.SalesTaxCodes = this.GetSalesTaxCodes();

            // The computed account views have no setter of their own, so their change
            // notifications are raised here, on the UI thread, once m_accounts is filled; the busy
            // state is cleared in the same step.
            ExecuteForUI(() =>
            {
                RaisePropertyChanged(() => CustomFields);
                RaisePropertyChanged(() => AssetAccounts);
                RaisePropertyChanged(() => IncomeAccounts);
                RaisePropertyChanged(() => ExpenseAccounts);
                // Set busy flag false
                SetBusy(false);
            });

            // Set after the busy state is cleared, from the background thread.
            this.DateConfigurations = StaticDataProvider.GetDateConfigurations();
        }

        #endregion Public Data Loading Commands

        #region Public Properties

        /// <summary>
        /// Like the other settable properties here, the setter goes through Set, which raises the
        /// change notification only when the new value differs.
        /// </summary>
        public List<DateConfig> DateConfigurations
        {
            get
            {
                return this.m_dateConfigurations;
            }
            set
            {
                Set(() => DateConfigurations, ref m_dateConfigurations, value);
            }
        }

        /// <summary>
        /// Navigation Property 
        /// </summary>
        public bool IsAdvancedSettingShown
        {
            // Toggled by Navigate and forced to true by ShowAdvancedSettings when a customer,
            // vendor or employee rule fails.
            get
            {
                return this.m_isAdvancedSettingShown;
            }
            set
            {
                Set(() => IsAdvancedSettingShown, ref m_isAdvancedSettingShown, value);
            }
        }

        /// <summary>
        /// Advanced Setting Text Change
        /// </summary>
        public string AdvancedSettingText
        {
            get
            {
                return this.m_advancedSettingText;
            }
            set 
            {
                Set(() => AdvancedSettingText, ref m_advancedSettingText, value);
            }
        }

        /// <summary>
        /// Navigation Property 
        /// </summary>
        public bool IsShippingDiscountSettingShown
        {
            get
            {
                return this.m_isShippingDiscountSettingShown;
            }
            set
            {
                Set(() => IsShippingDiscountSettingShown, ref m_isShippingDiscountSettingShown, value);
            }
        }

        /// <summary>
        /// Shipping Discount Setting Text Change
        /// </summary>
        public string ShippingDiscountSettingText
        {
            get
            {
                return this.m_shippingDiscountSettingText;
            }
            set
            {
                Set(() => ShippingDiscountSettingText, ref m_shippingDiscountSettingText, value);
            }
        }

        /// <summary>
        /// Import Setting Property
        /// </summary>
        public ImportSetting ImportSetting
        {
            // Edited in place by the bound controls, ClearControls, ValidateTabs and
            // ClearAccountsNotInQB; PreviousImportSetting holds the copy taken at construction.
            get
            {
                return this.m_importSetting;
            }
            set
            {
                Set(() => ImportSetting, ref m_importSetting, value);
            }
        }

        /// <summary>
        /// Custom Field Property
        /// </summary>
        public List<CustomField> CustomFields
        {
            get
            {
                return this.m_customFields;
            }
            set
            {
                Set(() => CustomFields, ref m_customFields, value);
            }
        }

        /// <summary>
        /// Income Accounts
        /// </summary>
        public List<Account> IncomeAccounts
        {
            // Builds a new filtered list on every read and returns null until m_accounts is
            // loaded. The blank-name entry is kept so the combo box offers an empty choice.
            // Example: accounts [blank, Sales (Income), Loan (Liability), Rent (Expense)] give
            // [blank, Sales, Loan].
            get
            {
                if (m_accounts != null)
                    return m_accounts.FindAll(x => x.AccountType == AccountType.Income || x.AccountType == AccountType.OtherIncome || 
                                                x.AccountType == AccountType.Liability || x.AccountType == AccountType.Equity || x.Name == string.Empty);

                return null;
            }
        }

        /// <summary>
        /// Expense Accounts
        /// </summary>
        public List<Account> ExpenseAccounts
        {
            // Same pattern as IncomeAccounts with expense and cost-of-goods types; Liability and
            // Equity accounts appear in both lists. With the same example accounts this gives
            // [blank, Loan, Rent].
            get
            {
                if (m_accounts != null)
                    return m_accounts.FindAll(x => x.AccountType == AccountType.Expense || x.AccountType == AccountType.CostOfGoodsSold || 
                                                x.AccountType == AccountType.Liability || x.AccountType == AccountType.Equity || x.Name == string.Empty);

                return null;
            }
        }

        /// <summary>
        /// Asset Accounts
        /// </summary>
        public List<Account> AssetAccounts
        {
            // Only Asset accounts plus the blank entry, read by the inventory account choice.
            get
            {
                if (m_accounts != null)
                    return m_accounts.FindAll(x => x.AccountType == AccountType.Asset || x.Name == string.Empty);

                return null;
            }
        }

        /// <summary>
        /// File Lookups
        /// </summary>
        public List<FileLookup> FileLookups
        {
            get
            {
                return this.m_fileLookups;
            }
            set
            {
                Set(() => FileLookups, ref m_fileLookups, value);
            }
        }

        /// <summary>
        /// Lookup
        /// </summary>
        public string Lookup
        {
            get
            {
                return this.m_lookup;
            }
            // Any assignment, even of the same value or null, enables the Browse button, and this
            // happens before Set compares the values.
            set
            {
                IsBrowseButtonEnabled = true;
                Set(() => Lookup, ref m_lookup, value);
            }
        }

        /// <summary>
        /// IsBrowseButtonEnabled
        /// </summary>
        public bool IsBrowseButtonEnabled
        {
            get
            {
                return this.m_isBrowseButtonEnabled;
            }
            set
            {
                Set(() => IsBrowseButtonEnabled, ref m_isBrowseButtonEnabled, value);
            }
        }

        /// <summary>
        /// ValidatedFields
        /// </summary>
        public List<string> ValidatedFields
        {
            get
            {
                return this.m_validatedFields;
            }
            set
            {
                Set(() => ValidatedFields, ref m_validatedFields, value);
            }
        }

        /// <summary>
        /// TabIndex
        /// </summary>
        public int SettingsTabIndex
        {
            get
            {
                return this.m_tabIndex;
            }
            // The footer is recomputed on every assignment, not just on change: index 6 hides it
            // and every other index, such as 1 or 2 chosen by SwitchTabs, shows it.
            set
            {
                Set(() => SettingsTabIndex, ref m_tabIndex, value);

                if (m_tabIndex == 6) FooterVisibility = Visibility.Hidden;
                else FooterVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Starts at Visibility.Visible, the enum's default, and is collapsed only by
        /// HideTabsForImport.
        /// </summary>
        public Visibility HideTabsVisibility
        {
            get
            {
                return this.m_hideTabsVisibility;
            }
            set
            {
                Set(() => HideTabsVisibility, ref m_hideTabsVisibility, value);
            }
        }

        public Visibility FooterVisibility
        {
            get
            {
                return this.m_footerVisibility;
            }
            set
            {
                Set(() => FooterVisibility, ref m_footerVisibility, value);
            }
        }

        /// <summary>
        /// SalesTaxCodes
        /// </summary>
        public List<SalesTaxCode> SalesTaxCodes
        {
            get
            {
                return this.m_salesTaxCodes;
            }
            set { Set(() => SalesTaxCodes, ref m_salesTaxCodes, value); }
        }

        #endregion Public Properties

        #region Public Functions

        /// <summary>
        /// Show Dialogue
        /// </summary>
        public override void ShowDialog()
        {
            // Every close path, including Cancel and the save callback, raises PreviewClosed, so
            // validation reruns whenever the window closes.
            m_dialog.PreviewClosed += OnPreviewClosed;

            m_dialog.Header = Resources.ImportSettings;
            m_dialog.Owner = Application.Current.MainWindow;
            // A new control is created for each call and bound to this view model, so all commands
            // and properties above drive it.
            var content = new ImportSettingsControl();
            content.DataContext = this;
            m_dialog.Content = content;

            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Modal: the call returns only after the window is closed.
            m_dialog.ShowDialog();
        }

        /// <summary>
        /// Records whether the settings are valid in CanContinue; the close itself is not cancelled
        /// here.
        /// </summary>
        void OnPreviewClosed(object sender, WindowPreviewClosedEventArgs e)
        {
            CanContinue = ValidateTabs();
        }

        /// <summary>
        /// Collapses the tab strip and either opens the first tab or lets SwitchTabs choose the tab
        /// for the current ValidatedFields, which reflect the last ValidateTabs run.
        /// </summary>
        public void HideTabsForImport(bool isFirstTab)
        {
            HideTabsVisibility = Visibility.Collapsed;

            if (isFirstTab) SettingsTabIndex = 0;
            else SwitchTabs();
        }

        /// <summary>
        /// Builds a new list of field keys, one for each rule the current settings break, and
        /// replaces ValidatedFields with it so the binding sees a new reference. Returns true only
        /// when no key was added. Example: AutoCreateItem on, item type NONE and an empty income
        /// account give [ItemType, IncomeAccount] and false.
        /// </summary>
        public bool ValidateTabs()
        {
            List<string> validatedFields = new List<string>();

            if (ImportSetting.ItemLookUpStrategy == LookUpStrategy.CUSTOM_FIELD && string.IsNullOrEmpty(ImportSetting.FindItemByCustomFieldName))
                validatedFields.Add(ImportSettingsViewModel.FindByItem);

            if (ImportSetting.AutoCreateItem)
            {
                if (ImportSetting.DefaultItemSettings.DefaultItemType == ItemType.NONE) validatedFields.Add(ImportSettingsViewModel.ItemType);

                if (string.IsNullOrEmpty(ImportSetting.DefaultItemSettings.DefaultIncomeAccount)) validatedFields.Add(ImportSettingsViewModel.IncomeAccount);
            }

            // These inventory checks run whether or not AutoCreateItem is set, whenever the
            // default item type is Inventory.
            if (ImportSetting.DefaultItemSettings.DefaultItemType == ItemType.Inventory)
            {
                if (string.IsNullOrEmpty(ImportSetting.DefaultItemSettings.DefaultCOGSAccount)) validatedFields.Add(ImportSettingsViewModel.COGSAccount);

                if (string.IsNullOrEmpty(ImportSetting.DefaultItemSettings.DefaultAssetAccount)) validatedFields.Add(ImportSettingsViewModel.InventoryAccount);

                if (string.IsNullOrEmpty(ImportSetting.DefaultItemSettings.DefaultAssetQuantity)) validatedFields.Add(ImportSettingsViewModel.Quantity);
            }

            // For each of the three default item names: null is skipped, the value is trimmed and
            // written back into ImportSetting, a blank value is skipped, and any other name must
            // be found by a service lookup or its key is added. Shipping and handling are looked
            // up as EntityType.Item, the discount as EntityType.ItemDiscount.
            if (ImportSetting.DefaultShippingItem != null)
            {
                ImportSetting.DefaultShippingItem = ImportSetting.DefaultShippingItem.Trim();
                if (ImportSetting.DefaultShippingItem != String.Empty)
                    if (QBService.QBGeneralService.FetchEntityListByName(EntityType.Item, new List<string> { ImportSetting.DefaultShippingItem }, null).Count == 0)
                        validatedFields.Add(ImportSettingsViewModel.ShippingItem);
            }
            if (ImportSetting.DefaultDiscountItem != null)
            {
                ImportSetting.DefaultDiscountItem = ImportSetting.DefaultDiscountItem.Trim();
                if (ImportSetting.DefaultDiscountItem != String.Empty)
                    if (QBService.QBGeneralService.FetchEntityListByName(EntityType.ItemDiscount, new List<string> { ImportSetting.DefaultDiscountItem }, null).Count == 0)
                        validatedFields.Add(ImportSettingsViewModel.DiscountItem);
            }
            if (ImportSetting.DefaultHandlingChargeItem != null)
            {
                ImportSetting.DefaultHandlingChargeItem = ImportSetting.DefaultHandlingChargeItem.Trim();
                if (ImportSetting.DefaultHandlingChargeItem != String.Empty)
                    if (QBService.QBGeneralService.FetchEntityListByName(EntityType.Item, new List<string> { ImportSetting.DefaultHandlingChargeItem }, null).Count == 0)
                        validatedFields.Add(ImportSettingsViewModel.HandlingItem);
            }

            if (ImportSetting.CustomerLookUpStrategy == LookUpStrategy.CUSTOM_FIELD && string.IsNullOrEmpty(ImportSetting.FindCustomerByCustomFieldName))
                validatedFields.Add(ImportSettingsViewModel.FindByCustomer);

            if (ImportSetting.VendorLookUpStrategy == LookUpStrategy.CUSTOM_FIELD && string.IsNullOrEmpty(ImportSetting.FindVendorByCustomFieldName))
                validatedFields.Add(ImportSettingsViewModel.FindByVendor);

            if (ImportSetting.EmployeeLookUpStrategy == LookUpStrategy.CUSTOM_FIELD && string.IsNullOrEmpty(ImportSetting.FindEmployeeByCustomFieldName))
                validatedFields.Add(ImportSettingsViewModel.FindByEmployee);

            ValidatedFields = validatedFields;

            // May open the advanced panel so the customer, vendor or employee fields that failed
            // are visible.
            ShowAdvancedSettings();

            return ValidatedFields.Count == 0;
        }

        /// <summary>
        /// Picks the tab for the errors: any item, account, quantity or shipping, discount or
        /// handling key selects tab 1; otherwise any remaining key, such as FindByCustomer, selects
        /// tab 2; an empty list leaves the tab unchanged.
        /// </summary>
        void SwitchTabs()
        {
            if (ValidatedFields.Count > 0)
            {
                if (ValidatedFields.Contains(ImportSettingsViewModel.FindByItem) || ValidatedFields.Contains(ImportSettingsViewModel.ItemType) ||
                    ValidatedFields.Contains(ImportSettingsViewModel.IncomeAccount) || ValidatedFields.Contains(ImportSettingsViewModel.COGSAccount) ||
                    ValidatedFields.Contains(ImportSettingsViewModel.InventoryAccount) || ValidatedFields.Contains(ImportSettingsViewModel.Quantity) ||
                    ValidatedFields.Contains(ImportSettingsViewModel.DiscountItem) || ValidatedFields.Contains(ImportSettingsViewModel.ShippingItem) ||
                    ValidatedFields.Contains(ImportSettingsViewModel.HandlingItem) || ValidatedFields.Contains(ImportSettingsViewModel.SalesTax))
                {
                    SettingsTabIndex = 1;
                }
                else if (ValidatedFields.Count > 0)
                {
                    SettingsTabIndex = 2;
                }
            }
        }

        /// <summary>
        /// Sets the flag to false and then calls Navigate, which toggles it back to true and sets
        /// the "hide" text, so the panel ends up open whatever its previous state.
        /// </summary>
        void ShowAdvancedSettings()
        {
            if (ValidatedFields.Count > 0)
            {
                if (ValidatedFields.Contains(ImportSettingsViewModel.FindByCustomer) || ValidatedFields.Contains(ImportSettingsViewModel.FindByVendor) ||
                    ValidatedFields.Contains(ImportSettingsViewModel.FindByEmployee))
                {
                    this.IsAdvancedSettingShown = false;

                    Navigate();
                }
            }
        }

        /// <summary>
        /// Clears the busy state when the caller abandons an action.
        /// </summary>
        public void ActionCancelled()
        {
            ShowBusy = false;
        }

        #endregion Public Functions

        #region Private Functions

        /// <summary>
        /// The text is chosen from the new flag value, so after a toggle to true it reads the
        /// "hide" variant.
        /// </summary>
        void Navigate()
        {
            this.IsAdvancedSettingShown = !this.IsAdvancedSettingShown;
            AdvancedSettingText = m_isAdvancedSettingShown ? Resources.HideAdvancedSettings : Resources.ShowAdvancedSettings;
        }

        void NavigateShippingDiscountSetting()
        {
            this.IsShippingDiscountSettingShown = !this.IsShippingDiscountSettingShown;
            ShippingDiscountSettingText = m_isShippingDiscountSettingShown ? Resources.HideShippingDiscountSettings : Resources.ShowShippingDiscountSettings;
        }

        /// <summary>
        /// Saves only when ValidateTabs passes. The save is given a callback that closes the dialog
        /// on the UI thread, and the success popup is shown once SaveImportSetting returns. On
        /// failure the dialog stays open and SwitchTabs moves to the tab with the first broken
        /// group.
        /// </summary>
        void Persist()
        {
            if (ValidateTabs())
            {
                ImportService.Helper.ImportConstantHelper.SaveImportSetting(ImportSetting, () =>
                {
                    // Close dialogue
                    UIManager.RunTaskInUIBackground(() =>
                    {
                        m_dialog.Close();
                    });
                });

                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully, null);
            }
            else
            {
                SwitchTabs();
            }       
        }

        /// <summary>
        /// Clear any accounts which are not in QB
        /// </summary>
        public void ClearAccountsNotInQB()
        {
            // Replaces an account name that no longer matches an account's FullName with null,
            // unless the account list is empty.
            // Null input stays null. The account list is fetched on first use if LoadData has not
            // filled it yet.
            Func<string, string> findAccount = account =>
                {
                    if (account != null)
                    {
                        m_accounts = m_accounts ?? GetAccounts();
                        if (this.m_accounts.Count > 0 && this.m_accounts.Find(x => x.FullName == account) == null)
                            account = null;
                    }
                    return account;
                };

            // The item-level defaults are checked only when DefaultItemSettings exists; the three
            // charge accounts below are checked in either case.
            if (ImportSetting.DefaultItemSettings != null)
            {
                ImportSetting.DefaultItemSettings.DefaultIncomeAccount = findAccount.Invoke(ImportSetting.DefaultItemSettings.DefaultIncomeAccount);
                ImportSetting.DefaultItemSettings.DefaultAssetAccount = findAccount.Invoke(ImportSetting.DefaultItemSettings.DefaultAssetAccount);
                ImportSetting.DefaultItemSettings.DefaultCOGSAccount = findAccount.Invoke(ImportSetting.DefaultItemSettings.DefaultCOGSAccount);
                ImportSetting.DefaultItemSettings.DefaultExpenseAccount = findAccount.Invoke(ImportSetting.DefaultItemSettings.DefaultExpenseAccount);
            }
            
            ImportSetting.DefaultShippingAccount = findAccount.Invoke(ImportSetting.DefaultShippingAccount);
            ImportSetting.DefaultDiscountAccount = findAccount.Invoke(ImportSetting.DefaultDiscountAccount);
            ImportSetting.DefaultHandlingChargeAccount = findAccount.Invoke(ImportSetting.DefaultHandlingChargeAccount);
        }

        /// <summary>
        /// Blanks each dependent value whose controlling option is off and raises ImportSetting
        /// after each change so bindings refresh, then revalidates. Order matters: turning
        /// AutoCreateItem off sets the item type to NONE, so the next block, for non-inventory
        /// types, also runs and clears the inventory fields again. The tax code is cleared only
        /// when AutoCreateItem is off.
        /// </summary>
        private void ClearControls()
        {
            if (ImportSetting.ItemLookUpStrategy != LookUpStrategy.CUSTOM_FIELD)
            {
                ImportSetting.FindItemByCustomFieldName = string.Empty;
                RaisePropertyChanged(() => ImportSetting);
            }

            if (!ImportSetting.AutoCreateItem)
            {
                ImportSetting.DefaultItemSettings.DefaultItemType = ItemType.NONE;
                ImportSetting.DefaultItemSettings.DefaultIncomeAccount = string.Empty;
                ImportSetting.DefaultItemSettings.DefaultExpenseAccount = string.Empty;
                ImportSetting.DefaultItemSettings.DefaultCOGSAccount = string.Empty;
                ImportSetting.DefaultItemSettings.DefaultAssetAccount = string.Empty;
                ImportSetting.DefaultItemSettings.DefaultAssetQuantity = string.Empty;
                ImportSetting.DefaultItemSettings.DefaultTaxCode = string.Empty;
                RaisePropertyChanged(() => ImportSetting);
            }

            if (ImportSetting.DefaultItemSettings.DefaultItemType != ItemType.Inventory)
            {
                ImportSetting.DefaultItemSettings.DefaultCOGSAccount = string.Empty;
                ImportSetting.DefaultItemSettings.DefaultAssetAccount = string.Empty;
                ImportSetting.DefaultItemSettings.DefaultAssetQuantity = string.Empty;
                RaisePropertyChanged(() => ImportSetting);
            }

            if (ImportSetting.CustomerLookUpStrategy != LookUpStrategy.CUSTOM_FIELD)
            {
                ImportSetting.FindCustomerByCustomFieldName = string.Empty;
                RaisePropertyChanged(() => ImportSetting);
            }

            if (ImportSetting.VendorLookUpStrategy != LookUpStrategy.CUSTOM_FIELD)
            {
                ImportSetting.FindVendorByCustomFieldName = string.Empty;
                RaisePropertyChanged(() => ImportSetting);
            }

            if (ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.CUSTOM_FIELD)
            {
                ImportSetting.FindEmployeeByCustomFieldName = string.Empty;
                RaisePropertyChanged(() => ImportSetting);
            }

            ValidateTabs();
        }

        /// <summary>
        /// Opens the connection first, then fetches the company's custom fields and puts a blank
        /// entry at index 0. The null-conditional Insert means a null result is returned as null;
        /// if the fetch throws, the empty list created above is returned after the error is logged
        /// and shown.
        /// </summary>
        private List<CustomField> GetCustomFields()
        {
            List<CustomField> customFields = new List<CustomField>();

            try
            {
                QBService.QBSessionManager.OpenQBConnection();
                customFields = QBService.QBCompanyService.FetchCompanyCustomFields();
                customFields?.Insert(0, new CustomField() { Name = string.Empty });
            }
            catch (Exception ex)
            {
                logger.Error("GetCustomFields: ", ex);
                ShowUserMessage(ex.Message);
            }
            
            return customFields;
        }

        /// <summary>
        /// Fetches accounts with the filter held in the resources, casts each entity to Account,
        /// sorts them by FullName and puts a blank entry first. Example: fetched "Sales", "Bank"
        /// become [blank, Bank, Sales]. On an exception the list stays empty, without the blank
        /// entry.
        /// </summary>
        private List<Account> GetAccounts()
        {
            List<Account> accounts = new List<Account>();
            try
            {
                List<QBEntity> queryEntities = QBService.QBGeneralService.FetchEntityList(EntityType.Account, new List<string> { Dalteren.transactions.UI.WinUI.Properties.Resources.AccountQueryByActiveClassRefId });
                accounts = queryEntities.Select(x => x as Account).OrderBy(y => y.FullName).ToList();
                accounts.Insert(0, new Account() { Name = string.Empty });
            }
            catch (Exception ex)
            {
                logger.Error("GetAccounts: ", ex);
                ShowUserMessage(ex.Message);
            }
            
            return accounts;
        }

        /// <summary>
        /// Same pattern for sales tax codes with no filter, sorted by Name, with a blank first
        /// entry; an exception leaves the list empty.
        /// </summary>
        private List<SalesTaxCode> GetSalesTaxCodes()
        {
            List<SalesTaxCode> salesTaxCodes = new List<SalesTaxCode>();

            try
            {
                salesTaxCodes = QBService.QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, null).Select(x => x as SalesTaxCode).OrderBy(y => y.Name).ToList();
                salesTaxCodes.Insert(0, new SalesTaxCode() { Name = string.Empty });
            }
            catch (Exception ex)
            {
                logger.Error("GetSalesTaxCodes: ", ex);
                ShowUserMessage(ex.Message);
            }

            return salesTaxCodes;
        }

        /// <summary>
        /// Loads the lookups previously stored under the current Lookup key; the as-cast yields
        /// null when the stored object is not a List of FileLookup, which empties the grid.
        /// </summary>
        void OnLookupCommand()
        {
            List<FileLookup> lookups = ServiceFactory.FilePersistenceService.GetFile(MasterCode.Settings, this.Lookup, typeof(List<FileLookup>)) as List<FileLookup>;
            this.FileLookups = lookups;
        }

        void OnBrowseCommand()
        {
            // Single file only; FilterIndex is 1-based, so the second entry of the resource filter
            // string is selected first.
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                RestoreDirectory = true,
                Filter = Resources.OpenDialogueFilterForLookup,
                FilterIndex = 2,
                Multiselect = false
            };

            bool? result = openFileDialog.ShowDialog();

            if (result == true && openFileDialog.FileNames.Count() > 0)
            {
                try
                {
                    ShowBusy = true;
                    // The file is parsed on a background task: the name of the first sheet is
                    // taken, sheet 0 is read, and the header row must contain both lookup column
                    // titles.
                    RunTaskInBackground(() =>
                    {
                        FileParserRequest fileRequest = new FileParserRequest();
                        fileRequest.Path = openFileDialog.FileName;
                        FileData sheetData = FileParserFactory.GetParser(fileRequest).GetSheets(fileRequest).First();

                        fileRequest.SheetName = sheetData.Data;
                        fileRequest.SheetNumber = 0;

                        FileType fileType = FileUtil.GetFileType(fileRequest);
                        List<FileData> fileHeaders = FileParserFactory.GetParser(fileType).GetHeaders(fileRequest);

                        // Only the header text is lower-cased before comparing, so a header in any
                        // case matches, but the resource strings are compared as they are.
                        var fileLookup = fileHeaders.Where(x => x.Data?.ToLower() == Resources.FileLookup).FirstOrDefault();
                        var qbLookup = fileHeaders.Where(x => x.Data?.ToLower() == Resources.QuickbooksLookup).FirstOrDefault();
                        if (fileLookup == null || qbLookup == null)
                        {
                            ShowUserMessage(Resources.InvalidLookupHeaders);
                            return;
                        }

                        var fileIndex = fileLookup.Index;
                        var qbIndex = qbLookup.Index;

                        int fileDataIndex;
                        // The header indexes are converted to text and parsed, so any index that
                        // is not an integer ends the import with the same message as a missing
                        // header.
                        if (!int.TryParse(Convert.ToString(fileIndex), out fileDataIndex))
                        {
                            ShowUserMessage(Resources.InvalidLookupHeaders);
                            return;
                        }

                        int qbDataIndex;
                        if (!int.TryParse(Convert.ToString(qbIndex), out qbDataIndex))
                        {
                            ShowUserMessage(Resources.InvalidLookupHeaders);
                            return;
                        }

                        List<List<FileData>> contents = FileParserFactory.GetParser(fileType).GetRows(fileRequest);
                        if (contents.Count > 0)
                        {
                            List<FileLookup> lookups = new List<FileLookup>();
                            int i = 1;
                            // Each data row becomes one lookup with a running SerialNO starting at
                            // 1. Example: headers at columns 0 and 2 and row ["abc", "x", "Item
                            // A"] give SerialNO 1, FileText "abc", QuickBooksName "Item A".
                            foreach (var row in contents)
                            {
                                lookups.Add(new FileLookup() { SerialNO = i++, FileText = row[fileDataIndex].Data, QuickBooksName = row[qbDataIndex].Data });
                            }

                            // The grid is updated and the list is stored under the Lookup key, so
                            // OnLookupCommand can reload it later and OnDeleteCommand can remove
                            // it.
                            this.FileLookups = lookups;
                            ServiceFactory.FilePersistenceService.AddFile(MasterCode.Settings, this.Lookup, lookups);
                        }

                        // When no data rows are read, the grid and the stored file are left
                        // unchanged and only the busy state is cleared.
                        ShowBusy = false;
                    },
                    () =>
                    {
                    });
                }
                catch (Exception ex)
                {
                    logger.Error("OnBrowseCommand: ", ex);
                    ShowUserMessage(Resources.InvalidLookupHeaders + ex.Message);
                }
            }
        }

        /// <summary>
        /// Clears the busy state and shows the alert through ExecuteForUI, so it can be called from
        /// the background fetchers and from the browse task.
        /// </summary>
        private void ShowUserMessage(string message)
        {
            ShowBusy = false;

            ExecuteForUI(() =>
            {
                UIManager.ShowPopupAlert(Resources.Error, message, null);
            });
        }
            
        /// <summary>
        /// Download the file
        /// </summary>
        /// <param name="controls"></param>
        void OnDownloadCommand(object controls)
        {
            // The command parameter must be a List of objects whose first element is the grid; its
            // rows are exported as CSV through Download.
            RadGridView grid = (controls as List<object>)[0] as RadGridView;
            Download(grid, null, Models.FileFormat.CSV);
        }

        void OnSampleTemplateCommand()
        {
           // The sample file path is the installation folder plus the resource path formatted with
           // the session's country, and it is opened through Process.Start.
           Process.Start(new ProcessStartInfo(ServiceFactory.InstallationPath + @"\" + string.Format(Resources.LookupSampleTemplatePath, QBService.QBSessionManager.Country)));
        }

        void OnLearnMoreCommand()
        {
            // Opens the link held in the resources through Process.Start.
            Process.Start(new ProcessStartInfo(Resources.LearnMoreURLForLookup));
        }

        /// <summary>
        /// Delete the saved file
        /// </summary>
        void OnDeleteCommand()
        {
            // Removes the file stored under the current Lookup key and empties the grid.
            ServiceFactory.FilePersistenceService.DeleteFile(MasterCode.Settings, this.Lookup);
            this.FileLookups = null;
        }

        void OnCancelCommand()
        {
            // Closes without saving; PreviewClosed still runs ValidateTabs, and any edits remain
            // in the in-memory ImportSetting.
            m_dialog.Close();
        }

        /// <summary>
        /// Order matters: stale account names are nulled first, so validation then reports them as
        /// empty required fields, for example IncomeAccount when AutoCreateItem is on. UpdateUI
        /// runs whether or not the save passed validation.
        /// </summary>
        void OnSaveCommand()
        {
            ClearAccountsNotInQB();
            Persist();
            UpdateUI();
        }

        /// <summary>
        /// Compares six values with the snapshot taken at construction and, when any differs, sends
        /// true to MainViewModel through the messenger. Example: a shipping item stored as " Ship "
        /// is trimmed to "Ship" by ValidateTabs, no longer equals the snapshot, and so triggers the
        /// message.
        /// </summary>
        void UpdateUI()
        {
            if (PreviousImportSetting.EnableQBOMigration != ImportSetting.EnableQBOMigration || PreviousImportSetting.EnableColumnBasedMultiLineMapping != ImportSetting.EnableColumnBasedMultiLineMapping ||
                PreviousImportSetting.DefaultShippingItem != ImportSetting.DefaultShippingItem || PreviousImportSetting.DefaultDiscountItem != ImportSetting.DefaultDiscountItem ||
                PreviousImportSetting.DefaultHandlingChargeItem != ImportSetting.DefaultHandlingChargeItem || PreviousImportSetting.DefaultTaxItem != ImportSetting.DefaultTaxItem)
                MessengerInstance.Send<bool, MainViewModel>(true);
        }

        /// <summary>
        /// Acts only when the option has just been turned on: the company preferences are fetched
        /// and, when personal data access is not allowed, the user is told and the option is
        /// switched back off with a refresh. A null preference result leaves the option on.
        /// </summary>
        private void OnCreditCardCommand()
        {
            if (ImportSetting.ShowCreditCardFields)
            {
                UIManager.MakeCurrentConnectionAlive();
                QBCompanyPreferences companyPreferences = QBService.QBCompanyService.FetchCompanyPreference();
                if (companyPreferences != null && !companyPreferences.CurrentAppAccessRights.IsPersonalDataAccessAllowed)
                {
                    UIManager.ShowPopupAlert(Resources.CreditCardHeader, Resources.CreditCardMessage, null);
                    ImportSetting.ShowCreditCardFields = false;
                    RaisePropertyChanged(() => ImportSetting);
                }
            }
        }
        #endregion Private Functions
    }
}
