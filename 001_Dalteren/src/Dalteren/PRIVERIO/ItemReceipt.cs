/*
 * Maps an item receipt transaction, read from or written to an "ItemReceiptRet" XML element, onto
 * properties of vendor, account, currency and line references plus amounts kept as raw text.
 * Equals(vendor, txnStrDate, dateFormat) matches a receipt by its transaction day and vendor full
 * name, using IsOnDay from TxnEntity.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "ItemReceiptRet")]
    public class ItemReceipt : TxnEntity
    {

        #region property

        [XmlElement(ElementName = "VendorRef")]
        public FieldRefEntity Vendor { get; set; }

        [XmlElement(ElementName = "APAccountRef")]
        public FieldRefEntity APAccount { get; set; }

        [XmlElement(ElementName = "LiabilityAccountRef")]
        public FieldRefEntity LiabilityAccount { get; set; }

        /// <summary>
        /// Amounts and the exchange rate stay as the XML text, so any numeric use must parse them
        /// with a suitable culture.
        /// </summary>
        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount { get; set; }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        /// <summary>
        /// The element name TotalAmountInHomeCurrency differs from the property name, so renaming
        /// either side breaks the mapping.
        /// </summary>
        [XmlElement(ElementName = "TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        [XmlElement(ElementName = "LinkToTxnID")]
        public string LinkToTxnID { get; set; }

        /// <summary>
        /// Each LinkedTxn element directly under the root adds one entry, with no wrapper element
        /// around the list.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns { get; set; }

        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines { get; set; }

        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines { get; set; }

        /// <summary>
        /// Group lines reuse the SalesGroupLine type even though this is a purchase-side
        /// transaction.
        /// </summary>
        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines { get; set; }

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { get; set; }

        #endregion

        /// <summary>
        /// This overload takes three strings, so it does not override object.Equals and is only
        /// called explicitly. It returns true only when all three checks pass in order: the date
        /// string parses, IsOnDay accepts it, and the vendor name matches.
        /// </summary>
        public bool Equals(string vendor, string txnStrDate, string dateFormat)
        {
            DateTime txnDate;

            // The whole string must fit dateFormat exactly. With "yyyy-MM-dd", a value with a
            // trailing time fails to parse, and the method returns false.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out txnDate))
            {
                // TxnDate is read with the invariant culture and only the date parts are compared,
                // so a time of day is ignored.
                if (IsOnDay(txnDate))
                {
                    // The string == comparison is ordinal and case-sensitive, so "acme" does not
                    // match "Acme".
                    if (this.Vendor.FullName == vendor) return true;
                }
            }

            return false;
        }
    }
}
