/*
 * Holds the options for one import run as a plain serializable object. Each option lives in a
 * private field behind a property whose getter and setter only read and write that field, with no
 * validation, defaults or change notification. Nothing is initialised, so a new instance has false
 * flags, null strings, a null DefaultItemSettings, a zero column size and each enum at its zero
 * value. Per-item defaults sit in a separate ItemSettings object held by reference. Clone makes a
 * shallow copy, so a copy and its source share that ItemSettings instance while every other value
 * is independent.
 */
using System;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// [Serializable] lets formatter-based serialization write every private field, including the
    /// hidden field behind the GenerateHeaders auto-property, so renaming a field changes what that
    /// stored form expects to read back.
    /// </summary>
    [Serializable]
    public class ImportSetting
    {
        /// <summary>
        /// No field has an initialiser; for example a fresh instance reports ApplyTxnNoFromFile as
        /// false and DateFormat as null until a caller or a deserializer sets them.
        /// </summary>
        private bool applyTxnNoFromFile;

        private bool applyPayment;

        private string dateFormat;

        private FindTxnStrategy findTxnStrategy;

        private InsertStrategy insertStrategy;

        private ListInsertStrategy listInsertStrategy;

        private bool processEachLineSeparately;

        private bool applyNegation;

        private bool enableCustomFields;

        private bool showCreditCardFields;

        /// <summary>
        /// Each of these three EntityType fields starts at whichever EntityType member has the
        /// value zero until something assigns it.
        /// </summary>
        private EntityType defaultJournalNameEntity;

        private EntityType defaultDepositNameEntity;

        private EntityType defaultTimeTrackingNameEntity;

        private bool applyCustomerPriceLevel;

        /// <summary>
        /// Held by reference: assigning DefaultItemSettings stores the caller's object itself, so
        /// later changes the caller makes to that ItemSettings show through here; it stays null
        /// until assigned, so readers must allow for null.
        /// </summary>
        private ItemSettings defaultItemSettings;

        private LookUpStrategy itemLookUpStrategy;

        private string findItemByCustomFieldName;

        private LookUpStrategy customerLookUpStrategy;

        private string findCustomerByCustomFieldName;

        private LookUpStrategy vendorLookUpStrategy;

        private string findVendorByCustomFieldName;

        private bool autoUpdateAddress;

        private LookUpStrategy employeeLookUpStrategy;

        private string findEmployeeByCustomFieldName;

        private LookUpStrategy accountLookUpStartegy;

        /// <summary>
        /// A plain name string, null when unset; nothing here checks that an account with this name
        /// exists.
        /// </summary>
        private string defaultBankAccount;

        private bool autoCreateCustomer;

        private bool autoCreateItem;

        private bool autoCreateVendor;

        private bool autoCreateAccount;

        private bool autoCreateClass;

        private bool autoCreateEmployee;

        private ValidationMode validationMode;

        private bool enableColumnBasedMultiLineMapping;

        /// <summary>
        /// Any int is accepted, including zero and negative values; no range is checked here.
        /// </summary>
        private int autoCreatedColumnsSize;

        private bool enableQBOMigration;

        private LookUpStrategy taxCodeLookUpStrategy;

        private string defaultShippingItem;

        private string defaultShippingAccount;

        private string defaultDiscountItem;

        private string defaultDiscountAccount;

        private string defaultHandlingChargeItem;

        private string defaultHandlingChargeAccount;

        private string defaultTaxItem;

        private LookUpStrategy classLookUpStrategy;

        private string userVersion;

        private bool skipUoMForTransactions;

        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing or reading this property, so after an XML
        /// round trip it is false whatever it was before; formatter-based serialization under
        /// [Serializable] ignores this attribute and does keep the value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool GenerateHeaders { get; set; }

        /// <summary>
        /// Under XmlSerializer each public read/write property below is written as an element named
        /// after the property, so renaming any of them changes the XML this class reads and writes.
        /// </summary>
        public bool ApplyTxnNoFromFile
        {
            get { return applyTxnNoFromFile; }
            set { applyTxnNoFromFile = value; }
        }

        public bool ApplyPayment
        {
            get { return applyPayment; }
            set { applyPayment = value; }
        }

        public string DateFormat
        {
            get { return dateFormat; }
            set { dateFormat = value; }
        }

        public FindTxnStrategy FindTxnStrategy
        {
            get { return findTxnStrategy; }
            set { findTxnStrategy = value; }
        }

        public InsertStrategy InsertStrategy
        {
            get { return insertStrategy; }
            set { insertStrategy = value; }
        }

        public ListInsertStrategy ListInsertStrategy
        {
            get { return listInsertStrategy; }
            set { listInsertStrategy = value; }
        }

        public bool ProcessEachLineSeparately
        {
            get { return processEachLineSeparately; }
            set { processEachLineSeparately = value; }
        }

        public bool ApplyNegation
        {
            get { return applyNegation; }
            set { applyNegation = value; }
        }

        public bool EnableCustomFields
        {
            get { return enableCustomFields; }
            set { enableCustomFields = value; }
        }

        public bool ShowCreditCardFields
        {
            get { return showCreditCardFields; }
            set { showCreditCardFields = value; }
        }

        public EntityType DefaultJournalNameEntity
        {
            get { return defaultJournalNameEntity; }
            set { defaultJournalNameEntity = value; }
        }

        public EntityType DefaultDepositNameEntity
        {
            get { return defaultDepositNameEntity; }
            set { defaultDepositNameEntity = value; }
        }

        public EntityType DefaultTimeTrackingNameEntity
        {
            get { return defaultTimeTrackingNameEntity; }
            set { defaultTimeTrackingNameEntity = value; }
        }

        public bool ApplyCustomerPriceLevel
        {
            get { return applyCustomerPriceLevel; }
            set { applyCustomerPriceLevel = value; }
        }

        /// <summary>
        /// Returns the stored object itself, not a copy, so setting
        /// DefaultItemSettings.DefaultTaxCode through this getter changes the item defaults of
        /// every ImportSetting holding the same instance, clones included.
        /// </summary>
        public ItemSettings DefaultItemSettings
        {
            get { return defaultItemSettings; }
            set { defaultItemSettings = value; }
        }

        public LookUpStrategy ItemLookUpStrategy
        {
            get { return itemLookUpStrategy; }
            set { itemLookUpStrategy = value; }
        }

        /// <summary>
        /// Stored independently of ItemLookUpStrategy; nothing here ties this name to the strategy
        /// or requires it to be non-empty, and the same holds for the customer, vendor and employee
        /// pairs.
        /// </summary>
        public string FindItemByCustomFieldName
        {
            get { return findItemByCustomFieldName; }
            set { findItemByCustomFieldName = value; }
        }

        public LookUpStrategy CustomerLookUpStrategy
        {
            get { return customerLookUpStrategy; }
            set { customerLookUpStrategy = value; }
        }

        public string FindCustomerByCustomFieldName
        {
            get { return findCustomerByCustomFieldName; }
            set { findCustomerByCustomFieldName = value; }
        }

        public LookUpStrategy VendorLookUpStrategy
        {
            get { return vendorLookUpStrategy; }
            set { vendorLookUpStrategy = value; }
        }

        public string FindVendorByCustomFieldName
        {
            get { return findVendorByCustomFieldName; }
            set { findVendorByCustomFieldName = value; }
        }

        public bool AutoUpdateAddress
        {
            get { return autoUpdateAddress; }
            set { autoUpdateAddress = value; }
        }

        public LookUpStrategy EmployeeLookUpStrategy
        {
            get { return employeeLookUpStrategy; }
            set { employeeLookUpStrategy = value; }
        }

        public string FindEmployeeByCustomFieldName
        {
            get { return findEmployeeByCustomFieldName; }
            set { findEmployeeByCustomFieldName = value; }
        }

        public LookUpStrategy AccountLookUpStartegy
        {
            get { return accountLookUpStartegy; }
            set { accountLookUpStartegy = value; }
        }

        public string DefaultBankAccount
        {
            get { return defaultBankAccount; }
            set { defaultBankAccount = value; }
        }

        public bool AutoCreateCustomer
        {
            get { return autoCreateCustomer; }
            set { autoCreateCustomer = value; }
        }

        public bool AutoCreateItem
        {
            get { return autoCreateItem; }
            set { autoCreateItem = value; }
        }

        public bool AutoCreateVendor
        {
            get { return autoCreateVendor; }
            set { autoCreateVendor = value; }
        }

        public bool AutoCreateAccount
        {
            get { return autoCreateAccount; }
            set { autoCreateAccount = value; }
        }

        public bool AutoCreateClass
        {
            get { return autoCreateClass; }
            set { autoCreateClass = value; }
        }

        public bool AutoCreateEmployee
        {
            get { return autoCreateEmployee; }
            set { autoCreateEmployee = value; }
        }

        public ValidationMode ValidationMode
        {
            get { return validationMode; }
            set { validationMode = value; }
        }

        public bool EnableColumnBasedMultiLineMapping
        {
            get { return enableColumnBasedMultiLineMapping; }
            set { enableColumnBasedMultiLineMapping = value; }
        }

        public int AutoCreatedColumnsSize
        {
            get { return autoCreatedColumnsSize; }
            set { autoCreatedColumnsSize = value; }
        }

        public bool EnableQBOMigration
        {
            get
            {
                return enableQBOMigration;
            }
            set
            {
                enableQBOMigration = value;
            }
        }

        public LookUpStrategy TaxCodeLookUpStrategy
        {
            get
            {
                return taxCodeLookUpStrategy;
            }
            set
            {
                taxCodeLookUpStrategy = value;
            }
        }

        /// <summary>
        /// Like the other default item and account names below, a plain string that is null when
        /// unset and is not checked against existing items or accounts.
        /// </summary>
        public string DefaultShippingItem
        {
            get
            {
                return defaultShippingItem;
            }
            set
            {
                defaultShippingItem = value;
            }
        }

        public string DefaultShippingAccount
        {
            get
            {
                return defaultShippingAccount;
            }
            set
            {
                defaultShippingAccount = value;
            }
        }

        public string DefaultDiscountItem
        {
            get
            {
                return defaultDiscountItem;
            }
            set
            {
                defaultDiscountItem = value;
            }
        }

        public string DefaultDiscountAccount
        {
            get
            {
                return defaultDiscountAccount;
            }
            set
            {
                defaultDiscountAccount = value;
            }
        }

        public string DefaultHandlingChargeItem
        {
            get
            {
                return defaultHandlingChargeItem;
            }
            set
            {
                defaultHandlingChargeItem = value;
            }
        }

        public string DefaultHandlingChargeAccount
        {
            get
            {
                return defaultHandlingChargeAccount;
            }
            set
            {
                defaultHandlingChargeAccount = value;
            }
        }

        public string DefaultTaxItem
        {
            get
            {
                return defaultTaxItem;
            }
            set
            {
                defaultTaxItem = value;
            }
        }

        public LookUpStrategy ClassLookUpStrategy
        {
            get
            {
                return classLookUpStrategy;
            }
            set
            {
                classLookUpStrategy = value;
            }
        }

        public string UserVersion
        {
            get
            {
                return userVersion;
            }
            set
            {
                userVersion = value;
            }
        }

        public bool SkipUoMForTransactions
        {
            get { return skipUoMForTransactions; }
            set { skipUoMForTransactions = value; }
        }

        /// <summary>
        /// Returns object, so callers cast back to ImportSetting. MemberwiseClone copies every
        /// field, the hidden GenerateHeaders field included, as is: bools, enums and the int become
        /// independent, strings are shared but immutable, and defaultItemSettings stays the same
        /// reference. Example: clone A into B, then set B.DefaultItemSettings.DefaultIncomeAccount,
        /// and A sees the new value; assigning B.DefaultItemSettings a new ItemSettings instead
        /// leaves A untouched.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
