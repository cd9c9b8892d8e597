/*
 * Holds the WinUI layer's string settings, file names, dialog filters and status texts, plus
 * helpers that turn an entity name or mapping object into an EntityType or a help link. Name-based
 * lookups build a key from the name plus ".URI" or ".EntityType" and read it through
 * WikiManager.GetValue. ConvertToEntity(object) first decides from the fields of four mapping
 * classes. It falls back to the same name lookup on the object's ToString() text for any other
 * object.
 */
using System;
using System.IO;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class Constants
    {
        public static string GROUP_EXPORT_TEMPLATE = "Group Import Template.csv";

        /// <summary>
        /// In this custom DateTime pattern, MM is a two-digit month, dd a two-digit day and yyyy a
        /// four-digit year. "/" stands for the culture's date separator.
        /// </summary>
        public static string DEFAULT_DATE_CONFIG = "MM/dd/yyyy";

        public static string DATE_FORMAT = "MM/dd/yyyy";

        // The migration processors: one CSV per entity type, named after it ("Invoice.csv"); the
        // online ones split an entity over numbered files ("Invoice_0.csv"). The query-filter kinds
        // name no date type, so the filters query every record.
        public static string ENTITY_FILE_NAME_FORMAT = "{0}.csv";
        public static string EntityFileNamePattern = "{0}_{1}.csv";
        public static string EXPORT = "Export";
        public static string ACTIVE_ONLY = "ActiveOnly";
        public static string GenerateIIFDefaultNamespace = "Default";
        /// <summary>Custom-field mapping lines are keyed CustomFields.FieldValue1, CustomFields.FieldValue2, ...</summary>
        public static string CF_KEY_IDENTIFIER = "CustomField";

        public static string MappingFileName = "EntityMapping.xml";
        public static string DefaultExport = "Mappings.zip";
        public static string NEW_EXPORT_TEMPLATE = "New Export Template";
        public static string TRANSACTIONS_FOR_REPORTING = "Transactions For Reporting";

        // Entity names the delete page leaves out or adds.
        public static string EntityTaxCode = "Tax Code";
        public static string EntityCompanyPreferences = "Company Preferences";
        public static string EntityTermsCode = "Terms";
        public static string EntityTaxAgingDetailReport = "Tax Aging Detail Report";
        public static string EntityItem = "Item";
        public static string EntityItemGroup = "Item Group";
        public static string EntityBankTransaction = "Bank Transaction";
        public static string EntityAttachment = "Attachment";

        // Result texts of an imported row.
        public static string DEFAULT_UI_COLUMN_STATUS_CREATED_OR_MODIFIED_BY_US = "Created or modified";
        public static string DEFAULT_UI_COLUMN_STATUS_CREATED_OR_ALREADY_EXISTS = "Created or already exists";
        public static string QBACCESS_INTERRUPTION_ERROR = "The access to the company file was interrupted.";
        public static string ERROR_INTERNAL_ERROR = "An internal error occurred.";

        // Setting keys and their values.
        public static string BackUpCapableKey = "BackUpCapable";
        public static string AlwaysEnableCheckForUpdate = "AlwaysEnableCheckForUpdate";
        public static string AlwaysEnableMultiUserMode = "AlwaysEnableMultiUserMode";
        public static string StatusTrue = "true";
        public static string StatusFalse = "false";

        // File dialogs and the settings archive (the app folder's settings group).
        public static string EXCEL_FILTER = "Excel Files|*.xlsx;*.xls;*.csv;*.txt;*.iif;*.ods;*.qbo;*.qfx;*.mdb";
        public static string XMLFilter = "XML Files (*.xml)|*.xml";
        public static string TXTFilter = "Text Files (*.txt)|*.txt";
        public static string QBOnlyFilter = "Company Files (*.qbw)|*.qbw";
        public static string ZIPExt = ".zip";
        public static string ZIPFilter = "Zip Files (*.zip)|*.zip";
        public static string SettingsArchiveName = "Settings.zip";
        public static string UserConfiguration = "";

        // The view models' filters and lookups.
        public static string[] ReferenceNosSplitIndicatorArray = { "\t", "\n", " ", "," };
        public static string DalteRenUserData = "DalteRenUserData";

        /// <summary>The names the filter panel stores its filters under.</summary>
        public enum FilterEntities
        {
            /// <summary>
            /// The Description texts are display labels and differ from some member names: Item
            /// shows as Active Status, Paid as Status and RefNoFrom as Ref No.
            /// </summary>
            [System.ComponentModel.Description("Active Status")] Item,
            [System.ComponentModel.Description("Class")] Class,
            [System.ComponentModel.Description("Amount")] Amount,
            [System.ComponentModel.Description("Account")] Account,
            [System.ComponentModel.Description("Customer/Vendor")] CustomerVendor,
            [System.ComponentModel.Description("Customer")] Customer,
            [System.ComponentModel.Description("Vendor")] Vendor,
            [System.ComponentModel.Description("Status")] Paid,
            [System.ComponentModel.Description("Ref No")] RefNoFrom,
            [System.ComponentModel.Description("Pending Status")] Pending
        }

        public static class ApplicationPaths
        {
            /// <summary>
            /// Resolves once, when ApplicationPaths is first used, to a folder under the
            /// machine-wide CommonApplicationData directory rather than a per-user one.
            /// </summary>
            public static string ApplicationDataPath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "CoreConnect");
        }

        // Import schedules: the character that replaces each space of a schedule's name, and the
        // frequencies. CRON is the value that ImportAutomationViewModel reads as a cron schedule.
        public static string DIRECTORYWATCHER_NAME_SEPERATOR = "-";

        public static class Frequency
        {
            public static string DAILY = "DAILY";
            public static string CRON = "Advanced";
        }

        /// <summary>
        /// Returns the value stored under the entity name plus ".URI". When that value is null or
        /// empty, it returns the LearnMoreURL resource instead.
        /// </summary>
        public static string GetEntityURL(string entity)
        {
            var URI = WikiManager.GetValue(entity + ".URI");

            if (string.IsNullOrEmpty(URI))
                return Properties.Resources.LearnMoreURL;

            return URI;
        }

        /// <summary>
        /// Parses the value stored under the name plus ".EntityType" into EntityType, ignoring
        /// case. Enum.Parse throws ArgumentNullException for a null value and ArgumentException for
        /// text that names no member.
        /// </summary>
        public static EntityType ConvertToEntity(this string entity)
        {
            var entityTypeString = WikiManager.GetValue(entity + ".EntityType");

            return (EntityType)Enum.Parse(typeof(EntityType), entityTypeString, true);
         
        }

        /// <summary>
        /// Bill payments, bank and credit card statement rows, and items are typed from their own
        /// fields. Any other object is resolved by name, as in the string overload.
        /// </summary>
        public static EntityType ConvertToEntity(object entity)
        {
            if (entity is Mapping.BillPaymentEntity)
            {
                // A bill payment with no bank account is typed as paid by credit card, and one
                // with a bank account as paid by check.
                if ((entity as Mapping.BillPaymentEntity).BankAccount == null)
                {
                    return EntityType.BillPaymentCreditCard;
                }
                else
                {
                    return EntityType.BillPaymentCheck;
                }
            }

            if (entity is Mapping.BankStatementEntity)
            {
                var bankStatementEntity = entity as Mapping.BankStatementEntity;

                // ExpAmount takes precedence over Credit. It passes through NumberTrim and then
                // float.Parse under the current culture, which throws FormatException on text it
                // cannot read. Above zero gives Deposit, so "25.00" is a Deposit while "0" and
                // "-25.00" are Checks.
                if (!string.IsNullOrEmpty(bankStatementEntity.ExpAmount))
                {
                    return float.Parse(ImportService.Helper.BuilderUtils.NumberTrim(bankStatementEntity.ExpAmount)) > 0 ?
                        EntityType.Deposit : EntityType.Check;
                }
                else if (!string.IsNullOrEmpty(bankStatementEntity.Credit))
                {
                    // An empty ExpAmount with any Credit text gives Deposit without reading an
                    // amount. If Credit is empty too, the row becomes a Check.
                    return EntityType.Deposit;
                }
                else
                {
                    return EntityType.Check;
                }
            }

            if (entity is Mapping.CreditCardStatementEntity)
            {
                var creditCardStatementEntity = entity as Mapping.CreditCardStatementEntity;

                if (!string.IsNullOrEmpty(creditCardStatementEntity.ExpAmount))
                {
                    // As the import reads it: a negative amount is a credit, and zero or positive
                    // is a charge.
                    return float.Parse(ImportService.Helper.BuilderUtils.NumberTrim(creditCardStatementEntity.ExpAmount)) < 0 ?
                        EntityType.CreditCardCredit : EntityType.CreditCardCharge;
                }
                // This is reached only when ExpAmount is null or empty: any Debit text makes a
                // charge, and a row with no Debit becomes a credit.
                if (!string.IsNullOrEmpty(creditCardStatementEntity.Debit))
                {
                    return  EntityType.CreditCardCharge;
                }
                else
                {
                    return EntityType.CreditCardCredit;
                }
            }

            if (entity is Mapping.ItemEntity)
            {
                // ItemType is compared exactly and case-sensitively, so a null, empty or
                // differently cased value such as "service" falls to ItemOtherCharge.
                if ((entity as Mapping.ItemEntity).ItemType == "InventoryPart")
                {
                    return EntityType.ItemInventory;
                }
                else if ((entity as Mapping.ItemEntity).ItemType == "NonInventoryPart")
                {
                    return EntityType.ItemNonInventory;
                }
                else if ((entity as Mapping.ItemEntity).ItemType == "Service")
                {
                    return EntityType.ItemService;
                }
                else
                {
                    return EntityType.ItemOtherCharge;
                }
            }

            // Any other object is resolved through its ToString() text plus ".EntityType" and
            // parsed ignoring case, with the same exceptions as the string overload.
            var value = WikiManager.GetValue(entity.ToString() + ".EntityType");

            return (EntityType)Enum.Parse(typeof(EntityType), value, true);
        }

    }
}
