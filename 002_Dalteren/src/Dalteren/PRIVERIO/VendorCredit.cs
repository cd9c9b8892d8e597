using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;

namespace Dalteren.PRIVERIO
{   
    /// <summary>
    /// Maps one VendorCreditRet element; amounts and the exchange rate stay as strings, so nothing
    /// is parsed or validated on deserialization.
    /// </summary>
    [XmlRoot("VendorCreditRet")]
    public class VendorCredit : TxnEntity
    {
        [XmlElement(ElementName = "VendorRef")]
        public FieldRefEntity Vendor { get; set; }

        [XmlElement(ElementName = "APAccountRef")]
        public FieldRefEntity APAccount { get; set; }

        [XmlElement(ElementName = "CreditAmount")]
        public String CreditAmount { get; set; }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        [XmlElement(ElementName = "CreditAmountInHomeCurrency")]
        public string AmountInHomeCurrency { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns { get; set; }

        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines { get; set; }

        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines { get; set; }

        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines { get; set; }

        #region QBD FIELDS
        [XmlElement(ElementName = "OpenAmount")]
        public String OpenAmount { get; set; }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }
        [XmlElement(ElementName = "IsTaxIncluded")]
        public String IsTaxIncluded { get; set; }

        #endregion
        /// <summary>
        /// True only when txnStrDate parses exactly in dateFormat, is the inherited TxnDate's day and
        /// vendor matches Vendor.FullName; an unparseable date gives false, and a null Vendor
        /// throws.
        /// </summary>
        public bool Equals(string vendor, string txnStrDate, string dateFormat)
        {

            DateTime TxnDate;
            // Null provider means the current culture; the inherited TxnDate is read with the
            // invariant culture and only the date parts are compared.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out TxnDate))
            {
                if (IsOnDay(TxnDate) && this.Vendor.FullName == vendor)
                    return true;
            }
            return false;
        }
    }
}
