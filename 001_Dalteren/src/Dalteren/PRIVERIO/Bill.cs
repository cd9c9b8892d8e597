using PRIVERIO.QuickBooks.Field;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("BillRet")]
    public class Bill : TxnEntity
    {
        [XmlElement(ElementName = "VendorRef")]
        public FieldRefEntity Vendor { get; set; }
        [XmlElement(ElementName = "VendorAddress")]
        public FieldAddr VendorAddress { get; set; }
        [XmlElement(ElementName = "APAccountRef")]
        public FieldRefEntity APAccount { get; set; }
        [XmlElement(ElementName = "DueDate")]
        public string DueDate { get; set; }
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }
        [XmlElement(ElementName = "AmountDueInHomeCurrency")]
        public string AmountInHomeCurrency { get; set; }
        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms { get; set; }
        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }
        [XmlElement(ElementName = "LinkToTxnID")]
        public string LinkToTxnID { get; set; }
        [XmlElement(ElementName = "IsPaid")]
        public string IsPaid { get; set; }
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns { get; set; }
        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines { get; set; }
        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines { get; set; }
        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines { get; set; }
        [XmlElement(ElementName = "OpenAmount")]
        public string OpenAmount { get; set; }
        [XmlElement(ElementName = "AmountDue")]
        public string AmountDue { get; set; }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }
        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { get; set; }

        /// <summary>
        /// True only when the date parses, falls on the day of TxnDate and the vendor full name
        /// matches exactly.
        /// </summary>
        public bool Equals(string vendor, string txnStrDate, string dateFormat)
        {
            DateTime txnDate;
            // The null provider means the current culture is used. An unparseable date returns
            // false before TxnDate or Vendor is read, because && short-circuits. TxnDate is read
            // with the invariant culture and only the date parts are compared, so a time of day is
            // ignored. The == on FullName is an ordinal, case-sensitive string comparison.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out txnDate) && IsOnDay(txnDate) && Vendor.FullName == vendor)
                return true;
            return false;
        }
    }
}
