/*
 * Backs a modal dialog for editing the user's import settings. The constructor loads the saved
 * ImportSetting and keeps a clone of it, then loads custom fields, accounts and sales tax codes in
 * the background to fill the dropdown lists. Saving runs ClearAccountsNotInQB, then Persist
 * (validate, then save and close), then UpdateUI, which notifies the main view model only when
 * certain settings differ from the clone. ValidateTabs writes the names of invalid settings into
 * ValidatedFields, and SwitchTabs and ShowAdvancedSettings read that list to bring the failing tab
 * or section into view. A lookup sub-feature reads two columns of a chosen file into FileLookups
 * and stores them under the Lookup key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Parser;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using Telerik.Windows.Controls;
using QBService;
using ImportService;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
  public class ImportSettingsViewModel : DialogViewModelBase
  {
    private SystemLogger logger;
    /// <summary>
    /// One window per view model instance. ShowDialog fills in its header, owner and content just
    /// before showing it.
    /// </summary>
    private RadWindow m_dialog;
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
    /// Names of the settings that failed the most recent ValidateTabs. It starts empty so that
    /// SwitchTabs and ShowAdvancedSettings can read Count before any validation has run.
    /// </summary>
    private List<string> m_validatedFields;
    private int m_tabIndex;
    private Visibility m_hideTabsVisibility;
    private Visibility m_footerVisibility;

    public ImportSettingsViewModel()
    {
      logger = SystemLogger.getLogger(typeof (ImportSettingsViewModel));
      m_dialog = new RadWindow()
      {
        ResizeMode = ResizeMode.NoResize
      };
      // These starting captions match the collapsed state of both sections. Navigate and
      // NavigateShippingDiscountSetting switch them as the sections toggle.
      m_advancedSettingText = "ADVANCED SETTINGS";
      m_shippingDiscountSettingText = "SHIPPING, DISCOUNT, HANDLING, TAX";
      m_validatedFields = new List<string>();
      NavigationCommand = new RelayCommand(new System.Action(Navigate));
      NavigateShippingDiscountSettingCommand = new RelayCommand(new System.Action(NavigateShippingDiscountSetting));
      BrowseCommand = new RelayCommand(new System.Action(OnBrowseCommand));
      DownloadCommand = new RelayCommand<object>(new System.Action<object>(OnDownloadCommand));
      LookupCommand = new RelayCommand(new System.Action(OnLookupCommand));
      SampleTemplateCommand = new RelayCommand(new System.Action(OnSampleTemplateCommand));
      DeleteCommand = new RelayCommand(new System.Action(OnDeleteCommand));
      CancelCommand = new RelayCommand(new System.Action(OnCancelCommand));
      SaveCommand = new RelayCommand(new System.Action(OnSaveCommand));
      ClearCommand = new RelayCommand(new System.Action(ClearControls));
      CreditCardCommand = new RelayCommand(new System.Action(OnCreditCardCommand));
      LearnMoreCommand = new RelayCommand(new System.Action(OnLearnMoreCommand));
      m_dateConfigurations = new List<DateConfig>();
      ImportSetting = ImportService.Helper.ImportConstantHelper.GetUserImportSetting();
      // The clone is kept as PreviousImportSetting, and UpdateUI compares it with the edited
      // ImportSetting after a save.
      PreviousImportSetting = (ImportSetting) ImportSetting.Clone();
      // LoadData runs off the UI thread. Until it finishes, the list properties stay null or
      // empty, and the account views return null through the null-conditional FindAll.
      AsyncManager.RunTaskBackground(new System.Action(LoadData));
      // Sets m_loadedPage to true roughly 2000 ms after construction, through the UI background
      // runner.
      UIManager.RunTaskInUIBackground(2000, () => m_loadedPage = true);
    }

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

    /// <summary>
    /// Written by OnPreviewClosed with the result of ValidateTabs each time the window is about to
    /// close, whether through Save or Cancel.
    /// </summary>
    public bool CanContinue { get; private set; }

    public ImportSetting PreviousImportSetting { get; private set; }

    /// <summary>
    /// Keeps the current connection alive, then fetches the three lists one after another. Each
    /// fetcher logs and reports its own errors and returns an empty list on failure, so one failed
    /// fetch does not stop the others. Change notifications for the account views are raised on the
    /// UI thread, and the busy state is cleared in the same step.
    /// </summary>
    public void LoadData()
    {
      UIManager.MakeCurrentConnectionAlive();
      CustomFields = GetCustomFields();
      // The accounts go into the field rather than a property because the three account views are
      // computed from it. That is why they are raised explicitly below.
      m_accounts = GetAccounts();
      SalesTaxCodes = GetSalesTaxCodes();
      ExecuteForUI(() =>
      {
        RaisePropertyChanged(() => CustomFields);
        RaisePropertyChanged(() => AssetAccounts);
        RaisePropertyChanged(() => IncomeAccounts);
        RaisePropertyChanged(() => ExpenseAccounts);
        SetBusy(false);
      });
      DateConfigurations = StaticDataProvider.GetDateConfigurations();
    }

    public List<DateConfig> DateConfigurations
    {
      get
      {
        return m_dateConfigurations;
      }
      set
      {
        Set(() => DateConfigurations, ref m_dateConfigurations, value);
      }
    }

    public bool IsAdvancedSettingShown
    {
      get
      {
        return m_isAdvancedSettingShown;
      }
      set
      {
        Set(() => IsAdvancedSettingShown, ref m_isAdvancedSettingShown, value);
      }
    }

    public string AdvancedSettingText
    {
      get
      {
        return m_advancedSettingText;
      }
      set
      {
        Set(() => AdvancedSettingText, ref m_advancedSettingText, value);
      }
    }

    public bool IsShippingDiscountSettingShown
    {
      get
      {
        return m_isShippingDiscountSettingShown;
      }
      set
      {
        Set(() => IsShippingDiscountSettingShown, ref m_isShippingDiscountSettingShown, value);
      }
    }

    public string ShippingDiscountSettingText
    {
      get
      {
        return m_shippingDiscountSettingText;
      }
      set
      {
        Set(() => ShippingDiscountSettingText, ref m_shippingDiscountSettingText, value);
      }
    }

    public ImportSetting ImportSetting
    {
      get
      {
        return m_importSetting;
      }
      set
      {
        Set(() => ImportSetting, ref m_importSetting, value);
      }
    }

    public List<CustomField> CustomFields
    {
      get
      {
        return m_customFields;
      }
      set
      {
        Set(() => CustomFields, ref m_customFields, value);
      }
    }

    /// <summary>
    /// Filters again on every get and returns a new list each time. The blank-named placeholder
    /// that GetAccounts puts at index 0 passes the Name check, so the dropdown offers an empty
    /// choice. CostOfGoodsSold accounts also appear in ExpenseAccounts and AssetAccounts.
    /// </summary>
    public List<Account> IncomeAccounts
    {
      get
      {
        return m_accounts?.FindAll(x => x.AccountType == "OtherIncome" || x.AccountType == "Income" || x.AccountType == "CostOfGoodsSold" || x.Name == string.Empty);
      }
    }

    public List<Account> ExpenseAccounts
    {
      get
      {
        // Accounts of type Expense and CostOfGoodsSold are also offered as expense accounts,
        // alongside OtherExpense.
        return m_accounts?.FindAll(x => x.AccountType == "OtherExpense" || x.AccountType == "Expense" || x.AccountType == "CostOfGoodsSold" || x.Name == string.Empty);
      }
    }

    /// <summary>
    /// Offers CostOfGoodsSold and OtherCurrentAsset accounts plus the blank placeholder, the
    /// choices for the default inventory asset account.
    /// </summary>
    public List<Account> AssetAccounts
    {
      get
      {
        return m_accounts?.FindAll(x => x.AccountType == "CostOfGoodsSold" || x.AccountType == "OtherCurrentAsset" || x.Name == string.Empty);
      }
    }

    public List<FileLookup> FileLookups
    {
      get
      {
        return m_fileLookups;
      }
      set
      {
        Set(() =>FileLookups, ref m_fileLookups, value);
      }
    }

    public string Lookup
    {
      get
      {
        return m_lookup;
      }
      // Browse is enabled on every assignment, even when Set finds the value unchanged and raises
      // no notification.
      set
      {
        IsBrowseButtonEnabled = true;
        Set(() => Lookup, ref m_lookup, value);
      }
    }

    public bool IsBrowseButtonEnabled
    {
      get
      {
        return m_isBrowseButtonEnabled;
      }
      set
      {
        Set(() => IsBrowseButtonEnabled, ref m_isBrowseButtonEnabled, value);
      }
    }

    public List<string> ValidatedFields
    {
      get
      {
        return m_validatedFields;
      }
      set
      {
        Set(() => ValidatedFields, ref m_validatedFields, value);
      }
    }

    public int SettingsTabIndex
    {
      get
      {
        return m_tabIndex;
      }
      // Tab index 6 hides the footer and every other index shows it. For example, SwitchTabs
      // choosing tab 1 leaves the footer visible.
      set
      {
        Set(() => SettingsTabIndex, ref m_tabIndex, value);
        if (m_tabIndex == 6)
          FooterVisibility = Visibility.Hidden;
        else
          FooterVisibility = Visibility.Visible;
      }
    }

    public Visibility HideTabsVisibility
    {
      get
      {
        return m_hideTabsVisibility;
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
        return m_footerVisibility;
      }
      set
      {
        Set(() => FooterVisibility, ref m_footerVisibility, value);
      }
    }

    public List<SalesTaxCode> SalesTaxCodes
    {
      get
      {
        return m_salesTaxCodes;
      }
      set
      {
        Set(() => SalesTaxCodes, ref m_salesTaxCodes, value);
      }
    }

    /// <summary>
    /// The hosted ImportSettingsControl binds to this instance. RadWindow.ShowDialog is modal, so
    /// the call returns only after the window closes.
    /// </summary>
    public override void ShowDialog()
    {
      m_dialog.PreviewClosed += new System.EventHandler<WindowPreviewClosedEventArgs>(OnPreviewClosed);
      m_dialog.Header = Resources.ImportSettings;
      m_dialog.Owner = (ContentControl) Application.Current.MainWindow;
      m_dialog.Content = new ImportSettingsControl()
      {
        DataContext = this
      };
      m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
      m_dialog.ShowDialog();
    }

    /// <summary>
    /// Runs before the window closes, on every close path. It records the validation result but
    /// does not cancel the close.
    /// </summary>
    private void OnPreviewClosed(object sender, WindowPreviewClosedEventArgs e)
    {
      CanContinue = ValidateTabs();
    }

    /// <summary>
    /// Collapses the tab strip. With isFirstTab, tab 0 is selected; otherwise SwitchTabs picks a
    /// tab from the last validation result, and the tab stays unchanged when that result has no
    /// errors.
    /// </summary>
    public void HideTabsForImport(bool isFirstTab)
    {
      HideTabsVisibility = Visibility.Collapsed;
      if (isFirstTab)
        SettingsTabIndex = 0;
      else
        SwitchTabs();
    }

    /// <summary>
    /// Builds a new error list from scratch, so errors that have been corrected disappear. The
    /// inventory account checks depend only on DefaultItemType, whatever AutoCreateItem says. For
    /// example, with AutoCreateItem on, DefaultItemType NONE and an empty income account, two names
    /// are added and the method returns false. Besides checking, it trims the three default item
    /// names in place and queries the service for each non-empty one, so every validation may make
    /// up to three lookups.
    /// </summary>
    public bool ValidateTabs()
    {
      List<string> validatedFields = new List<string>();
      if (ImportSetting.ItemLookUpStrategy == LookUpStrategy.CUSTOM_FIELD && string.IsNullOrEmpty(ImportSetting.FindItemByCustomFieldName))
        validatedFields.Add("FindItemByCustomFieldName");
      if (ImportSetting.AutoCreateItem)
      {
        if (ImportSetting.DefaultItemSettings.DefaultItemType == ItemType.NONE)
          validatedFields.Add("DefaultItemType");
        if (string.IsNullOrEmpty(ImportSetting.DefaultItemSettings.DefaultIncomeAccount))
          validatedFields.Add("DefaultIncomeAccount");
      }
      if (ImportSetting.DefaultItemSettings.DefaultItemType == ItemType.Inventory)
      {
        if (string.IsNullOrEmpty(ImportSetting.DefaultItemSettings.DefaultCOGSAccount))
          validatedFields.Add("DefaultCOGSAccount");
        if (string.IsNullOrEmpty(ImportSetting.DefaultItemSettings.DefaultAssetAccount))
          validatedFields.Add("DefaultAssetAccount");
        if (string.IsNullOrEmpty(ImportSetting.DefaultItemSettings.DefaultAssetQuantity))
          validatedFields.Add("DefaultAssetQuantity");
      }
      if (ImportSetting.DefaultShippingItem != null)
      {
        // The trimmed name is written back, so the saved value carries no outer spaces. A name
        // made only of whitespace becomes empty and skips the existence lookup.
        ImportSetting.DefaultShippingItem = ImportSetting.DefaultShippingItem.Trim();
        if (ImportSetting.DefaultShippingItem != string.Empty && QBGeneralService.FetchEntityListByName(EntityType.Item, new List<string>()
        {
          ImportSetting.DefaultShippingItem
        }, null).Count == 0)
          validatedFields.Add("DefaultShippingItem");
      }
      if (ImportSetting.DefaultDiscountItem != null)
      {
        ImportSetting.DefaultDiscountItem = ImportSetting.DefaultDiscountItem.Trim();
        // The discount item is looked up as EntityType.ItemDiscount, while the shipping and
        // handling items use EntityType.Item.
        if (ImportSetting.DefaultDiscountItem != string.Empty && QBGeneralService.FetchEntityListByName(EntityType.ItemDiscount, new List<string>()
        {
          ImportSetting.DefaultDiscountItem
        }, null).Count == 0)
          validatedFields.Add("DefaultDiscountItem");
      }
      if (ImportSetting.DefaultHandlingChargeItem != null)
      {
        ImportSetting.DefaultHandlingChargeItem = ImportSetting.DefaultHandlingChargeItem.Trim();
        if (ImportSetting.DefaultHandlingChargeItem != string.Empty && QBGeneralService.FetchEntityListByName(EntityType.Item, new List<string>()
        {
          ImportSetting.DefaultHandlingChargeItem
        }, null).Count == 0)
          validatedFields.Add("DefaultHandlingChargeItem");
      }
      if (ImportSetting.CustomerLookUpStrategy == LookUpStrategy.CUSTOM_FIELD && string.IsNullOrEmpty(ImportSetting.FindCustomerByCustomFieldName))
        validatedFields.Add("FindCustomerByCustomFieldName");
      if (ImportSetting.VendorLookUpStrategy == LookUpStrategy.CUSTOM_FIELD && string.IsNullOrEmpty(ImportSetting.FindVendorByCustomFieldName))
        validatedFields.Add("FindVendorByCustomFieldName");
      if (ImportSetting.EmployeeLookUpStrategy == LookUpStrategy.CUSTOM_FIELD && string.IsNullOrEmpty(ImportSetting.FindEmployeeByCustomFieldName))
        validatedFields.Add("FindEmployeeByCustomFieldName");
      // Assigns through the setter so that bindings get change notification for the new list
      // instance.
      ValidatedFields = validatedFields;
      // May open the advanced section when a customer, vendor or employee custom-field error is
      // present.
      ShowAdvancedSettings();
      return ValidatedFields.Count == 0;
    }

    /// <summary>
    /// Errors about item settings, including the default shipping, discount and handling items,
    /// select tab 1. Any other error selects tab 2; for example, FindVendorByCustomFieldName alone
    /// gives tab 2. With no errors the tab stays as it is.
    /// </summary>
    private void SwitchTabs()
    {
      if (ValidatedFields.Count > 0 && (ValidatedFields.Contains("FindItemByCustomFieldName") || ValidatedFields.Contains("DefaultItemType") || ValidatedFields.Contains("DefaultIncomeAccount") || ValidatedFields.Contains("DefaultCOGSAccount") || ValidatedFields.Contains("DefaultAssetAccount") || ValidatedFields.Contains("DefaultAssetQuantity") || ValidatedFields.Contains("DefaultDiscountItem") || ValidatedFields.Contains("DefaultShippingItem") || ValidatedFields.Contains("DefaultHandlingChargeItem") || ValidatedFields.Contains("DefaultTaxItem")))
        SettingsTabIndex = 1;
      else if (ValidatedFields.Count > 0)
        SettingsTabIndex = 2;
    }

    /// <summary>
    /// Returns unless the error list names a customer, vendor or employee custom field. Otherwise
    /// it resets the flag to false before Navigate toggles it, so the section always ends up shown
    /// with the "HIDE" caption, whatever state it was in before.
    /// </summary>
    private void ShowAdvancedSettings()
    {
      if (ValidatedFields.Count <= 0 || !ValidatedFields.Contains("FindCustomerByCustomFieldName") && !ValidatedFields.Contains("FindVendorByCustomFieldName") && !ValidatedFields.Contains("FindEmployeeByCustomFieldName"))
        return;
      IsAdvancedSettingShown = false;
      Navigate();
    }

    /// <summary>
    /// Clears the busy indicator when the caller abandons an action.
    /// </summary>
    public void ActionCancelled()
    {
      ShowBusy = false;
    }

    private void Navigate()
    {
      // The caption below reads the field after the setter has run, so it follows the new state.
      IsAdvancedSettingShown = !IsAdvancedSettingShown;
      AdvancedSettingText = m_isAdvancedSettingShown ? "HIDE ADVANCED SETTINGS" : "ADVANCED SETTINGS";
    }

    private void NavigateShippingDiscountSetting()
    {
      IsShippingDiscountSettingShown = !IsShippingDiscountSettingShown;
      ShippingDiscountSettingText = m_isShippingDiscountSettingShown ? "HIDE SHIPPING, DISCOUNT, HANDLING, TAX" : "SHIPPING, DISCOUNT, HANDLING, TAX";
    }

    /// <summary>
    /// On success, SaveImportSetting receives a callback that closes the dialog, and the
    /// confirmation popup is shown after the call returns. On failure the dialog stays open and
    /// SwitchTabs moves to the tab holding the error.
    /// </summary>
    private void Persist()
    {
      if (ValidateTabs())
      {
        ImportService.Helper.ImportConstantHelper.SaveImportSetting(ImportSetting, () => m_dialog.Close());
        UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully, null, null);
      }
      else
        SwitchTabs();
    }

    public void ClearAccountsNotInQB()
    {
      // Replaces any account name not found by FullName with null. The account list is fetched
      // lazily here if LoadData has not filled it yet. A null name is kept as null, and every
      // name is kept when the list is empty because the fetch failed.
      System.Func<string, string> func = account =>
      {
        // Matching is by FullName. For example, a saved income account that no longer appears in
        // the fetched list becomes null here.
        if (account != null && (m_accounts ?? (m_accounts = GetAccounts())).Count > 0 && m_accounts.Find(x => x.FullName == account) == null)
          account = null;
        return account;
      };
      // Only the item defaults depend on DefaultItemSettings being present. The three account
      // fields on ImportSetting itself are checked in every case.
      if (ImportSetting.DefaultItemSettings != null)
      {
        ImportSetting.DefaultItemSettings.DefaultIncomeAccount = func(ImportSetting.DefaultItemSettings.DefaultIncomeAccount);
        ImportSetting.DefaultItemSettings.DefaultAssetAccount = func(ImportSetting.DefaultItemSettings.DefaultAssetAccount);
        ImportSetting.DefaultItemSettings.DefaultCOGSAccount = func(ImportSetting.DefaultItemSettings.DefaultCOGSAccount);
        ImportSetting.DefaultItemSettings.DefaultExpenseAccount = func(ImportSetting.DefaultItemSettings.DefaultExpenseAccount);
      }
      ImportSetting.DefaultShippingAccount = func(ImportSetting.DefaultShippingAccount);
      ImportSetting.DefaultDiscountAccount = func(ImportSetting.DefaultDiscountAccount);
      ImportSetting.DefaultHandlingChargeAccount = func(ImportSetting.DefaultHandlingChargeAccount);
    }

    /// <summary>
    /// Bound to ClearCommand. It blanks settings whose controlling option is off, so hidden values
    /// are neither saved nor flagged. Order matters: turning off AutoCreateItem sets the item type
    /// to NONE first, so the following non-Inventory block also runs. The method ends with
    /// ValidateTabs to refresh the error list.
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
    /// Opens the connection before fetching. On success a blank entry is put first, unless the
    /// fetch returned null, in which case null is returned. On an exception the error is logged and
    /// reported, and the starting empty list is returned.
    /// </summary>
    private List<CustomField> GetCustomFields()
    {
      List<CustomField> customFieldList = new List<CustomField>();
      try
      {
        QBSessionManager.OpenQBConnection();
        customFieldList = QBCompanyService.FetchCompanyCustomFields();
        customFieldList?.Insert(0, new CustomField()
        {
          Name = string.Empty
        });
      }
      catch (System.Exception ex)
      {
        logger.Error("GetCustomFields", ex);
        ShowUserMessage(ex.Message);
      }
      return customFieldList;
    }

    /// <summary>
    /// Sorts by FullName and puts a blank-named placeholder first. When the fetch fails, the list
    /// returned is empty with no placeholder, which is the case where ClearAccountsNotInQB keeps
    /// every name.
    /// </summary>
    private List<Account> GetAccounts()
    {
      List<Account> accountList = new List<Account>();
      try
      {
        List<QBEntity> qbEntityList = QBService.QBGeneralService.FetchEntityList(EntityType.Account, new List<string>()
        {
          "IsActive"
        });
        accountList = qbEntityList.Select(x => x as Account).OrderBy(y => y.FullName).ToList();
        accountList.Insert(0, new Account()
        {
          Name = string.Empty
        });
      }
      catch (System.Exception ex)
      {
        logger.Error("GetAccounts", ex);
        ShowUserMessage(ex.Message);
      }
      return accountList;
    }

    /// <summary>
    /// Same pattern as GetAccounts, with all sales tax codes sorted by Name behind a blank
    /// placeholder, and an empty list on failure.
    /// </summary>
    private List<SalesTaxCode> GetSalesTaxCodes()
    {
      List<SalesTaxCode> salesTaxCodeList = new List<SalesTaxCode>();
      try
      {
        salesTaxCodeList = QBService.QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, null).Select(x => x as SalesTaxCode).OrderBy(y => y.Name).ToList();
        salesTaxCodeList.Insert(0, new SalesTaxCode()
        {
          Name = string.Empty
        });
      }
      catch (System.Exception ex)
      {
        logger.Error("GetSalesTaxCodes", ex);
        ShowUserMessage(ex.Message);
      }
      return salesTaxCodeList;
    }

    private void OnLookupCommand()
    {
      // Loads the rows stored earlier under the current Lookup key. The as cast gives null when
      // the stored object is not a List<FileLookup>.
      FileLookups = ServiceFactory.FilePersistenceService.GetFile("FileLookups", Lookup, typeof (List<FileLookup>)) as List<FileLookup>;
    }

    /// <summary>
    /// Returns at once if the picker is cancelled. Parsing then runs in the background: it reads
    /// the first sheet, finds the two required headers by case-insensitive name, and turns their
    /// Index values into column positions. Each row becomes a FileLookup with a 1-based serial
    /// number; three rows, for example, give SerialNO 1, 2 and 3. The rows are shown and also
    /// stored under the Lookup key.
    /// </summary>
    private void OnBrowseCommand()
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.RestoreDirectory = true;
      openFileDialog.Filter = "";
      openFileDialog.FilterIndex = 2;
      openFileDialog.Multiselect = false;
      if (openFileDialog.ShowDialog() != true || openFileDialog.FileNames.Count() <= 0)
        return;
      try
      {
        ShowBusy = true;
        RunTaskInBackground(() =>
        {

          FileParserRequest request = new FileParserRequest()
          {
            Path = openFileDialog.FileName
          };
                    
          FileData fileData = FileParserFactory.GetParser(request).GetSheets(request).First();
          // The sheet name comes from the Data of the first entry returned by GetSheets, and sheet
          // number 0 is used with it.
          request.SheetName = fileData.Data;
          request.SheetNumber = 0;
          FileType fileType = FileUtil.GetFileType(request);

          List<FileData> headers = FileParserFactory.GetParser(fileType).GetHeaders(request);
          FileData fileTextHeader = headers.Where(x => x.Data?.ToLower() == "filetext").FirstOrDefault();
          FileData quickBooksNameHeader = headers.Where(x => x.Data?.ToLower() == "quickbooksname").FirstOrDefault();

          if (fileTextHeader == null || quickBooksNameHeader == null)
          {
            ShowUserMessage(Resources.InvalidLookupHeaders);
          }
          else
          {
            int fileTextIndex;
            int quickBooksNameIndex;
            if (!int.TryParse(System.Convert.ToString(fileTextHeader.Index), out fileTextIndex) || !int.TryParse(System.Convert.ToString(quickBooksNameHeader.Index), out quickBooksNameIndex))
            {
              ShowUserMessage(Resources.InvalidLookupHeaders);
            }
            else
            {
              List<List<FileData>> rows = FileParserFactory.GetParser(fileType).GetRows(request);
              // When the file has no data rows, FileLookups and the stored file are left as they
              // were.
              if (rows.Count > 0)
              {
                List<FileLookup> fileLookupList = new List<FileLookup>();
                int serialNo = 1;
                foreach (List<FileData> fileDataList in rows)
                  fileLookupList.Add(new FileLookup()
                  {
                    SerialNO = serialNo++,
                    FileText = fileDataList[fileTextIndex].Data,
                    QuickBooksName = fileDataList[quickBooksNameIndex].Data
                  });
                FileLookups = fileLookupList;
                ServiceFactory.FilePersistenceService.AddFile("FileLookups", Lookup, fileLookupList);
              }
              // The busy state is cleared here on the success path. The error branches clear it
              // through ShowUserMessage.
              ShowBusy = false;
            }
          }
        }, () => { });
      }
      catch (System.Exception ex)
      {
        logger.Error("OnBrowseCommand", ex);
        ShowUserMessage(Resources.InvalidLookupHeaders + ex.Message);
      }
    }

    /// <summary>
    /// Clears the busy state and shows the error popup on the UI thread, so the background loaders
    /// and the parse task can call it.
    /// </summary>
    private void ShowUserMessage(string message)
    {
      ShowBusy = false;
      ExecuteForUI(() => UIManager.ShowPopupAlert(Resources.Error, message, null));
    }

    private void OnDownloadCommand(object controls)
    {
      // Expects the command parameter to be a List<object> whose first element is the grid to
      // export. The rows are written as CSV through the base Download.
      RadGridView dataControl = (controls as List<object>)[0] as RadGridView;
      Download(dataControl, null, Models.FileFormat.CSV);
    }

    private void OnSampleTemplateCommand()
    {
      // The template path is the installation path, then a Templates folder, then a resource file
      // name formatted with the session's country.
      System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ServiceFactory.InstallationPath + "\\Templates\\" + string.Format(Resources.LookupSampleTemplatePath, QBSessionManager.Country)));
    }

    private void OnLearnMoreCommand()
    {
      System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Resources.LearnMoreURLForLookup));
    }

    private void OnDeleteCommand()
    {
      // Removes the stored rows for the current key and clears the grid.
      ServiceFactory.FilePersistenceService.DeleteFile("FileLookups", Lookup);
      FileLookups = null;
    }

    private void OnCancelCommand()
    {
      // Closes without saving. OnPreviewClosed still runs validation and updates CanContinue.
      m_dialog.Close();
    }

    private void OnSaveCommand()
    {
      // Unknown account names are cleared before Persist validates. A stale income account
      // therefore becomes null and is flagged as DefaultIncomeAccount when AutoCreateItem is on.
      // UpdateUI runs whether or not the save happened.
      ClearAccountsNotInQB();
      Persist();
      UpdateUI();
    }

    private void UpdateUI()
    {
      // Compares six settings with the snapshot taken at construction; string settings compare by
      // value. If any one differs, true is sent to MainViewModel through the messenger.
      if (PreviousImportSetting.EnableQBOMigration == ImportSetting.EnableQBOMigration && PreviousImportSetting.EnableColumnBasedMultiLineMapping == ImportSetting.EnableColumnBasedMultiLineMapping && (PreviousImportSetting.DefaultShippingItem == ImportSetting.DefaultShippingItem && PreviousImportSetting.DefaultDiscountItem == ImportSetting.DefaultDiscountItem) && (PreviousImportSetting.DefaultHandlingChargeItem == ImportSetting.DefaultHandlingChargeItem && PreviousImportSetting.DefaultTaxItem == ImportSetting.DefaultTaxItem))
        return;
      MessengerInstance.Send<bool, MainViewModel>(true);
    }

    /// <summary>
    /// Acts only when ShowCreditCardFields has just been turned on. If the company preferences deny
    /// personal data access, the user is told and the option is switched back off, with
    /// ImportSetting raised so the checkbox refreshes. Null preferences leave the option on.
    /// </summary>
    private void OnCreditCardCommand()
    {
      if (!ImportSetting.ShowCreditCardFields)
        return;
      UIManager.MakeCurrentConnectionAlive();
      QBCompanyPreferences companyPreference = QBCompanyService.FetchCompanyPreference();
      if (companyPreference == null || companyPreference.CurrentAppAccessRights.IsPersonalDataAccessAllowed)
        return;
      UIManager.ShowPopupAlert(Resources.CreditCardHeader, Resources.CreditCardMessage, null);
      ImportSetting.ShowCreditCardFields = false;
      RaisePropertyChanged(() => ImportSetting);
    }
  }
}
