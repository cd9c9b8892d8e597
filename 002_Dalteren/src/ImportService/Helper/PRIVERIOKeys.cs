/*
 * Holds the element and key names that the PRIVERIO side reads, as compile-time constants. They
 * sit in the Dalteren.PRIVERIO namespace, not in ImportService like the neighbouring helper
 * classes, so callers must import that namespace. The compiler copies each const value into every
 * caller, so an edited value takes effect only in assemblies rebuilt against this one.
 */
namespace Dalteren.PRIVERIO
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class PRIVERIOKeys
    {
        public const string ACCOUNTNUMBER = "AccountNumber";
        public const string ACCOUNTTYPE = "FullName";
        public const string ACTIVESTATUS = "Name";
        public const string ASOFDATE = "AsOfDate";
        public const string COMPANYNAME = "CompanyName";
        public const string CUSTOMERSINCE = "Customersince";
        public const string DESCRIPTION = "Desc";
        public const string EDITSEQUENCENUMBER = "EditSequence";
        public const string EMAIL = "Email";
        public const string EXCHANGERATE = "ExchangeRate";
        public const string EXTENSION = "Extension";
        public const string GLOBALECODE = "Globalecode";
        public const string ISBASEUMUSED = "BaseUnit";
        public const string ISCUSTOMCURRENCY = "IsUserDefinedCurrency";
        public const string ISUOMSUSED = "RelatedUnit";
        /// <summary>
        /// NAME's text is ListID, the same as QBXMLConstants.ListID, QBConstants.STATUSMESSAGE_TAG,
        /// QbXmlConst.TXN_ID and Token.LIST_ID_TAGS, so any of them matches the same element.
        /// </summary>
        public const string NAME = "ListID";
        public const string POSTINGCODE = "Postingcode";
        public const string PRICELEVELFIX = "PriceLevelFixedPercentage";
        public const string PRICELEVELPER = "PriceLevelPerItemRet";
        public const string PRICELEVELTYPE = "PriceLevelType";
        public const string SALESREPENTITYREF = "SalesRepEntityRef";
        public const string SALESREPINITIAL = "Initial";
        public const string SHIPADDRESS = "ShipAddress";
        public const string SITEBINSALEDATA = "InventorySiteLocationRef";
        public const string TAXIDENT = "VendorTaxIdent";
        public const string TAXRATE = "TaxRate";
        public const string TAXVENDOR = "TaxVendorRef";
        public const string VENDORTYPEREF = "VendorTypeRef";
    }
}
