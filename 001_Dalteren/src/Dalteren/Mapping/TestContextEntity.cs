/*
 * Holds a set of settings plus a result and an XML string as public string properties on a
 * PRIVERIOEntity subtype that reports itself as the TestContext entity type. Every property is a
 * plain string, including ones named like flags, strategies and default accounts, and this class
 * does no parsing or checking of them.
 */
using System;

using Dalteren.PRIVERIO;
using System.Xml;

namespace Dalteren.Mapping
{
    /// <summary>
    /// The Serializable attribute lets .NET serializers that depend on it accept instances of this
    /// class.
    /// </summary>
    [Serializable()]
    public class TestContextEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Each property is an auto-property with no initializer, so any value never set stays
        /// null. Yes/no style options such as this one are stored as text, not bool.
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
        /// Result and Xml are stored on the same object as the settings, and nothing in this class
        /// sets them.
        /// </summary>
        public string Result { get; set; }
        public string Xml { get; set; }

        /// <summary>
        /// Reports TestContext so callers can tell this entity apart from other PRIVERIOEntity types
        /// without type checks.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.TestContext;
        }
    }
}
