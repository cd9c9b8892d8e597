/*
 * qbXML element and attribute names for building check, item receipt and charge requests. The
 * names come in layers: an ...Rq wrapper, the ...Add or ...Mod element inside it, and the field
 * elements inside that. The Add and Mod variants differ only in that suffix. requestID is an
 * attribute, not an element.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LingoMapTransaction
    {
        /// <summary>
        /// qbXML places this attribute on a request wrapper and echoes it on the matching reply.
        /// </summary>
        public const string attrRequestId = "requestID";
        public const string elementNameCheckAdd = "CheckAdd";
        public const string elementNameCheckMod = "CheckMod";
        public const string elementNameClass = "ClassRef";
        public const string elementNameCustomer = "CustomerRef";
        /// <summary>
        /// In Mod requests, EditSequence goes alongside the TxnID of the record being changed.
        /// </summary>
        public const string elementNameEditSequence = "EditSequence";
        public const string elementNameIsTaxIncluded = "IsTaxIncluded";
        /// <summary>
        /// ItemGroupLineAdd and ItemGroupLineMod are line elements inside a transaction, not
        /// request wrappers.
        /// </summary>
        public const string elementNameItemGroupLineAdd = "ItemGroupLineAdd";
        public const string elementNameItemGroupLineMod = "ItemGroupLineMod";
        public const string elementNameItemReceiptAdd = "ItemReceiptAdd";
        public const string elementNameItemReceiptMod = "ItemReceiptMod";
        public const string elementNameMemo = "Memo";
        /// <summary>
        /// CheckAddRq wraps one CheckAdd element, and the same holds for each Rq and inner-element
        /// pair below.
        /// </summary>
        public const string elementNameQBXMLMsgsRqCheckAddRq = "CheckAddRq";
        public const string elementNameQBXMLMsgsRqCheckModRq = "CheckModRq";
        public const string elementNameQBXMLMsgsRqItemReceiptAddRq = "ItemReceiptAddRq";
        public const string elementNameQBXMLMsgsRqItemReceiptModRq = "ItemReceiptModRq";
        /// <summary>
        /// The constants named StatementCharge hold ChargeAddRq and ChargeAdd, because the element
        /// names use Charge, not StatementCharge.
        /// </summary>
        public const string elementNameQBXMLMsgsRqStatementChargeAddRq = "ChargeAddRq";
        public const string elementNameQBXMLMsgsRqStatementChargeModRq = "ChargeModRq";
        public const string elementNameRefNumber = "RefNumber";
        public const string elementNameSalesTaxCode = "SalesTaxCodeRef";
        public const string elementNameStatementChargeAdd = "ChargeAdd";
        public const string elementNameStatementChargeMod = "ChargeMod";
        public const string elementNameTxnDate = "TxnDate";
    }
}
