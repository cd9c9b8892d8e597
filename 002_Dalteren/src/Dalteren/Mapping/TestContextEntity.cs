/*
 * Holds a set of import options as strings, alongside a Result and an Xml string, in a
 * serializable entity that reports itself to PRIVERIOEntity callers as the TestContext entity
 * type.
 */
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    [Serializable()]
    public class TestContextEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Sets no property, so every option starts null until a caller assigns it.
        /// </summary>
        public TestContextEntity() : base()
        {

        }

        #region Public Properties

        /// <summary>
        /// Every option, including flag-like ones such as ApplyPayment or AutoCreateCustomer, is
        /// held as plain text, and this class applies no defaults, parsing or validation, so any
        /// code reading them must interpret the strings itself.
        /// </summary>
        public string ApplyTxnNoFromFile { get; set; }
        public string ApplyPayment { get; set; }
        public string ApplyPaymentValidation { get; set; }
        public string DateFormat { get; set; }
        public string FindTxnStrategy { get; set; }
        public string InsertStrategy { get; set; }
        public string ProcessEachLineSeparately { get; set; }
        public string ApplyNegation { get; set; }
        public string EnableCustomFields { get; set; }
        public string DefaultJournalNameEntity { get; set; }
        public string DefaultDepositNameEntity { get; set; }
        public string ApplyCustomerPriceLevel { get; set; }
        public string DefaultItemType { get; set; }
        public string DefaultIncomeAccount { get; set; }
        public string DefaultExpenseAccount { get; set; }
        public string DefaultAssetAccount { get; set; }
        public string DefaultCOGSAccount { get; set; }
        public string DefaultProductServiceType { get; set; }
        public string DefaultAssetQuantity { get; set; }
        public string ItemLookUpStrategy { get; set; }
        public string CustomerLookUpStrategy { get; set; }
        public string FindCustomerByCustomFieldName { get; set; }
        public string VendorLookUpStrategy { get; set; }
        public string FindVendorByCustomFieldName { get; set; }
        public string AutoUpdateAddress { get; set; }
        public string EmployeeLookUpStrategy { get; set; }
        public string FindEmployeeByCustomFieldName { get; set; }
        /// <summary>
        /// The name is declared as AccountLookUpStartegy, so any code or serialized data that
        /// refers to this property must use that exact spelling.
        /// </summary>
        public string AccountLookUpStartegy { get; set; }
        public string AutoCreateCustomer { get; set; }
        public string AutoCreateItem { get; set; }
        public string AutoCreateVendor { get; set; }
        public string AutoCreateAccount { get; set; }
        public string AutoCreateClass { get; set; }
        public string AutoCreateEmployee { get; set; }
        public string ValidationMode { get; set; }
        public string AddOrUpdate { get; set; }
        /// <summary>
        /// Result and Xml are ordinary string slots, and this class keeps no link between them and
        /// the options above.
        /// </summary>
        public string Result { get; set; }
        public string Xml { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the fixed EntityType.TestContext whatever the property values are, so code
        /// holding a PRIVERIOEntity can tell this subclass apart.
        /// </summary>
        override public EntityType GetEntityType()
        {
            return EntityType.TestContext;
        }
        #endregion
    }
}
