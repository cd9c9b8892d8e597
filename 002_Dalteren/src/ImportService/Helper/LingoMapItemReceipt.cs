/*
 * qbXML element names for the header of an item receipt request. Each constant holds the exact
 * element name, and XML element names are case-sensitive.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LingoMapItemReceipt
    {
        /// <summary>
        /// Elements ending in Ref, such as APAccountRef and VendorRef, hold a nested reference
        /// rather than a plain value.
        /// </summary>
        public const string elementNameAPAccount = "APAccountRef";
        public const string elementNameEditSequence = "EditSequence";
        public const string elementNameExchangeRate = "ExchangeRate";
        public const string elementNameIsTaxIncluded = "IsTaxIncluded";
        /// <summary>
        /// LinkToTxnID names the element that links the receipt to another transaction by its ID.
        /// </summary>
        public const string elementNameLinkToTxnID = "LinkToTxnID";
        public const string elementNameMemo = "Memo";
        public const string elementNameRefNumber = "RefNumber";
        public const string elementNameSalesTaxCode = "SalesTaxCodeRef";
        public const string elementNameTxnDate = "TxnDate";
        public const string elementNameTxnID = "TxnID";
        public const string elementNameVendor = "VendorRef";
    }
}
