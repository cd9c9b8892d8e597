/*
 * Reads, defaults and saves the user's import settings through
 * ServiceFactory.FilePersistenceService under a single folder and file name pair.
 * GetUserImportSetting loads the stored settings, falls back to built-in defaults, replaces a zero
 * AutoCreatedColumnsSize with 20 and writes the result back, so a stored copy exists after the
 * call. GetUserSavedImportSetting reads without defaulting and can return null. Both
 * SaveImportSetting overloads fill in an empty date format before storing, and the two-argument
 * overload also passes a non-empty UserVersion to QBSessionManager first. GetAccounts returns the
 * account list sorted by full name, or an empty list if anything fails.
 */
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ImportService.Helper
{
    public partial class ImportConstantHelper
    {
        /// <summary>
        /// The built-in defaults: transactions are found by reference number and duplicates are
        /// inserted, duplicate list entries raise a warning, and customers, vendors and employees
        /// are auto-created, looked up by full name and also matched on the QBVersionCustomField
        /// custom field. Validation continues on error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ImportSetting GetDefaultImportSetting()
        {
            ImportSetting importSetting = new ImportSetting()
            {
                ApplyTxnNoFromFile = true,
                DateFormat = DalteRenConstants.DefaultDateFormat,
                FindTxnStrategy = FindTxnStrategy.BY_REF_NO,
                InsertStrategy = InsertStrategy.DUPLICATE,
                ListInsertStrategy = ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE,
                AutoCreateItem = true,
                ItemLookUpStrategy = LookUpStrategy.FULL_NAME,
            };
            importSetting.DefaultItemSettings = new ItemSettings()
            {
                DefaultItemType = ItemType.NONE,
            };
            importSetting.AutoCreateCustomer = true;
            importSetting.CustomerLookUpStrategy = LookUpStrategy.FULL_NAME;
            importSetting.FindCustomerByCustomFieldName = DalteRenConstants.QBVersionCustomField;
            importSetting.AutoCreateVendor = true;
            importSetting.VendorLookUpStrategy = LookUpStrategy.FULL_NAME;
            importSetting.FindVendorByCustomFieldName = DalteRenConstants.QBVersionCustomField;

            importSetting.AutoCreateEmployee = true;
            importSetting.EmployeeLookUpStrategy = LookUpStrategy.FULL_NAME;
            importSetting.FindEmployeeByCustomFieldName = DalteRenConstants.QBVersionCustomField;

            importSetting.ApplyCustomerPriceLevel = false;
            importSetting.AutoCreateAccount = true;
            importSetting.AutoCreateClass = true;
            importSetting.DefaultJournalNameEntity = EntityType.BankStatement;
            importSetting.DefaultDepositNameEntity = EntityType.BankStatement;
            importSetting.ApplyPayment = false;
            importSetting.ProcessEachLineSeparately = false;
            importSetting.ApplyNegation = false;
            importSetting.ValidationMode = ValidationMode.ContinueOnError;
            importSetting.AutoCreatedColumnsSize = 20;
            importSetting.EnableQBOMigration = false;
            importSetting.TaxCodeLookUpStrategy = LookUpStrategy.FULL_NAME;
            importSetting.ClassLookUpStrategy = LookUpStrategy.FULL_NAME;
            return importSetting;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportSetting GetUserImportSetting()
        {
            // The "as" cast turns a missing or differently typed result into null, which then
            // selects the defaults.
            ImportSetting importSetting = ServiceFactory.FilePersistenceService.GetFile(IMPORT_SETTING_FILED,
                USER_SETTING_FILE_NAME, typeof(ImportSetting)) as ImportSetting;
            if (importSetting == null)
                importSetting = GetDefaultImportSetting();
            // A stored size of 0 is replaced with 20, the same value the defaults use.
            if (importSetting.AutoCreatedColumnsSize == 0)
                importSetting.AutoCreatedColumnsSize = 20;
            // The settings are written back on every call, even when nothing changed, so defaults
            // become the stored file.
            ServiceFactory.FilePersistenceService.AddFile(IMPORT_SETTING_FILED,
                USER_SETTING_FILE_NAME, importSetting);
            return importSetting;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static List<Account> GetAccounts()
        {
            List<Account> accounts = new List<Account>();
            try
            {
                // Only the Name property is requested, and the results are sorted by FullName.
                List<QBEntity> qbEntities = QBService.QBGeneralService.FetchEntityList(EntityType.Account,
                    new List<string>() { DalteRenConstants.ItemEntityPropertiesName.Name });
                accounts = qbEntities.Select(x => x as Account).OrderBy(y => y.FullName).ToList();
            }
            catch (System.Exception) { }
            return accounts;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportSetting GetUserSavedImportSetting()
        {
            return ServiceFactory.FilePersistenceService.GetFile(IMPORT_SETTING_FILED,
               USER_SETTING_FILE_NAME, typeof(ImportSetting)) as ImportSetting;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveImportSetting(ImportSetting importSetting)
        {
            // This check is repeated in the two-argument overload, which this one calls with a
            // null action.
            if (string.IsNullOrEmpty(importSetting.DateFormat))
                importSetting.DateFormat = DalteRenConstants.DefaultDateFormat;
            SaveImportSetting(importSetting, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveImportSetting(ImportSetting importSetting, System.Action action)
        {
            if (string.IsNullOrEmpty(importSetting.DateFormat))
                importSetting.DateFormat = DalteRenConstants.DefaultDateFormat;
            // The version is sent to the session manager only when it is non-empty, and before the
            // settings are persisted.
            if (!string.IsNullOrEmpty(importSetting.UserVersion))
                QBSessionManager.SetUserQbVersion(importSetting.UserVersion);
            // The optional action is handed to AddFile together with the settings.
            ServiceFactory.FilePersistenceService.AddFile(IMPORT_SETTING_FILED,
                USER_SETTING_FILE_NAME, importSetting, action);
        }
    }
}
