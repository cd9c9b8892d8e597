/*
 * Groups the settings keys by the kind of value they take. The groups are switches, fixed choices,
 * custom field names and default item settings. Shared private token lists let several keys accept
 * the same set of values without repeating it. Every member is a const, so the strings are fixed
 * at compile time and copied into any code that reads them.
 */
namespace BravoBex.Helpers
{
    /// <summary>
    /// The keys of a settings file, read by Settings through reflection: for a key K,
    /// KCustomProperty names the ImportSetting property, KPropertyType lists the accepted values
    /// as "&lt;value&gt;" tokens, and KPropertyValueContainsType names the ImportSetting property
    /// that holds K (the default item settings).
    /// </summary>
    public class SettingsConstants
    {
        /// <summary>
        /// Only the lowercase and capitalized forms are listed, so a spelling such as "TRUE" is not
        /// among the tokens.
        /// </summary>
        private const string BOOL_VALUES = "<true><false><True><False>";
        /// <summary>
        /// Shared by the three Default...NameEntity keys. The token "Other Name" contains a space,
        /// so it is the whole text between the brackets, not two words.
        /// </summary>
        private const string NAME_ENTITY_VALUES = "<Customer><Employee><Vendor><Other Name><Account><Class><Item>";
        /// <summary>
        /// Shared by all seven ...LookUp... keys, so each lookup key offers the same six
        /// strategies.
        /// </summary>
        private const string LOOKUP_VALUES = "<FULL_NAME><CUSTOM_FIELD><LOOKUP_DATA><ACCOUNT_NUMBER><ACCOUNT_NUMBER_FULL_NAME><TRIMMED_FULLNAME>";

        /// <summary>
        /// Every key in this block takes BOOL_VALUES as its accepted values.
        /// </summary>
        public const string ApplyTxnNoFromFileCustomProperty = "ApplyTxnNoFromFile";
        public const string ApplyTxnNoFromFilePropertyType = BOOL_VALUES;
        public const string ApplyPaymentCustomProperty = "ApplyPayment";
        public const string ApplyPaymentPropertyType = BOOL_VALUES;
        public const string ProcessEachLineSeparatelyCustomProperty = "ProcessEachLineSeparately";
        public const string ProcessEachLineSeparatelyPropertyType = BOOL_VALUES;
        public const string ApplyNegationCustomProperty = "ApplyNegation";
        public const string ApplyNegationPropertyType = BOOL_VALUES;
        public const string EnableCustomFieldsCustomProperty = "EnableCustomFields";
        public const string EnableCustomFieldsPropertyType = BOOL_VALUES;
        public const string ApplyCustomerPriceLevelCustomProperty = "ApplyCustomerPriceLevel";
        public const string ApplyCustomerPriceLevelPropertyType = BOOL_VALUES;
        public const string AutoUpdateAddressCustomProperty = "AutoUpdateAddress";
        public const string AutoUpdateAddressPropertyType = BOOL_VALUES;
        public const string AutoCreateCustomerCustomProperty = "AutoCreateCustomer";
        public const string AutoCreateCustomerPropertyType = BOOL_VALUES;
        public const string AutoCreateItemCustomProperty = "AutoCreateItem";
        public const string AutoCreateItemPropertyType = BOOL_VALUES;
        public const string AutoCreateVendorCustomProperty = "AutoCreateVendor";
        public const string AutoCreateVendorPropertyType = BOOL_VALUES;
        public const string AutoCreateAccountCustomProperty = "AutoCreateAccount";
        public const string AutoCreateAccountPropertyType = BOOL_VALUES;
        public const string AutoCreateClassCustomProperty = "AutoCreateClass";
        public const string AutoCreateClassPropertyType = BOOL_VALUES;
        public const string AutoCreateEmployeeCustomProperty = "AutoCreateEmployee";
        public const string AutoCreateEmployeePropertyType = BOOL_VALUES;
        public const string SkipUoMForTransactionsCustomProperty = "SkipUoMForTransactions";
        public const string SkipUoMForTransactionsPropertyType = BOOL_VALUES;

        // Choices, in the labels the import settings show
        public const string FindTxnStrategyCustomProperty = "FindTxnStrategy";
        /// <summary>
        /// Each token runs from "&lt;" to "&gt;", so "Ref.No/Order No" is a single choice despite
        /// its dot, slash and space.
        /// </summary>
        public const string FindTxnStrategyPropertyType = "<Ref.No/Order No><Txn.Id>";
        public const string InsertStrategyCustomProperty = "InsertStrategy";
        /// <summary>
        /// Spaces and parentheses belong to the token text, so the accepted choice is exactly
        /// "Unique(Append)".
        /// </summary>
        public const string InsertStrategyPropertyType = "<Unique(Append)><Allow Duplicates><Show Warning if Dup><Override Existing>";
        public const string ListInsertStrategyCustomProperty = "ListInsertStrategy";
        public const string ListInsertStrategyPropertyType = "<Show Warning><Update>";
        public const string DefaultJournalNameEntityCustomProperty = "DefaultJournalNameEntity";
        public const string DefaultJournalNameEntityPropertyType = NAME_ENTITY_VALUES;
        public const string DefaultDepositNameEntityCustomProperty = "DefaultDepositNameEntity";
        public const string DefaultDepositNameEntityPropertyType = NAME_ENTITY_VALUES;
        public const string DefaultTimeTrackingNameEntityCustomProperty = "DefaultTimeTrackingNameEntity";
        public const string DefaultTimeTrackingNameEntityPropertyType = NAME_ENTITY_VALUES;
        public const string ItemLookUpStrategyCustomProperty = "ItemLookUpStrategy";
        public const string ItemLookUpStrategyPropertyType = LOOKUP_VALUES;
        public const string CustomerLookUpStrategyCustomProperty = "CustomerLookUpStrategy";
        public const string CustomerLookUpStrategyPropertyType = LOOKUP_VALUES;
        public const string VendorLookUpStrategyCustomProperty = "VendorLookUpStrategy";
        public const string VendorLookUpStrategyPropertyType = LOOKUP_VALUES;
        public const string EmployeeLookUpStrategyCustomProperty = "EmployeeLookUpStrategy";
        public const string EmployeeLookUpStrategyPropertyType = LOOKUP_VALUES;
        public const string AccountLookUpStartegyCustomProperty = "AccountLookUpStartegy";
        public const string AccountLookUpStartegyPropertyType = LOOKUP_VALUES;
        public const string TaxCodeLookUpStrategyCustomProperty = "TaxCodeLookUpStrategy";
        public const string TaxCodeLookUpStrategyPropertyType = LOOKUP_VALUES;
        public const string ClassLookUpStrategyCustomProperty = "ClassLookUpStrategy";
        public const string ClassLookUpStrategyPropertyType = LOOKUP_VALUES;
        public const string ValidationModeCustomProperty = "ValidationMode";
        /// <summary>
        /// Two choices only, with no spaces inside either token.
        /// </summary>
        public const string ValidationModePropertyType = "<Strict><ContinueOnError>";

        // Custom field names, checked against the company's custom fields
        public const string FindItemByCustomFieldNameCustomProperty = "FindItemByCustomFieldName";
        /// <summary>
        /// Like the item key before it, these keys have no PropertyType constant, so there is no
        /// fixed token list for their values.
        /// </summary>
        public const string FindCustomerByCustomFieldNameCustomProperty = "FindCustomerByCustomFieldName";
        public const string FindVendorByCustomFieldNameCustomProperty = "FindVendorByCustomFieldName";
        public const string FindEmployeeByCustomFieldNameCustomProperty = "FindEmployeeByCustomFieldName";

        // Default item settings
        public const string DefaultItemTypeCustomProperty = "DefaultItemType";
        /// <summary>
        /// DefaultItemType is the only default item key with a token list. The three account keys
        /// after it carry only a container entry.
        /// </summary>
        public const string DefaultItemTypePropertyType = "<Service><Inventory><NonInventory>";
        /// <summary>
        /// All four default item keys give the same container, so they are all set on one
        /// DefaultItemSettings object.
        /// </summary>
        public const string DefaultItemTypePropertyValueContainsType = "DefaultItemSettings";
        public const string DefaultIncomeAccountCustomProperty = "DefaultIncomeAccount";
        public const string DefaultIncomeAccountPropertyValueContainsType = "DefaultItemSettings";
        public const string DefaultAssetAccountCustomProperty = "DefaultAssetAccount";
        public const string DefaultAssetAccountPropertyValueContainsType = "DefaultItemSettings";
        public const string DefaultCOGSAccountCustomProperty = "DefaultCOGSAccount";
        public const string DefaultCOGSAccountPropertyValueContainsType = "DefaultItemSettings";
    }
}
