/*
 * Maps a credit card charge read from a CreditCardChargeRet XML element onto properties, with
 * amounts and flags kept as text. It has the same layout as a check but without address,
 * linked-transaction and print fields. Its Equals overload matches a charge by payee name and
 * transaction day.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRootAttribute("CreditCardChargeRet")]
    public class CreditCardCharge : TxnEntity
    {
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account { get; set; }
        [XmlElement(ElementName = "PayeeEntityRef")]
        public FieldRefEntity Payee { get; set; }
        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }
        [XmlElement(ElementName = "AmountInHomeCurrency")]
        public string AmountInHomeCurrency { get; set; }
        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }
        /// <summary>
        /// Expense account lines, item lines and item group lines each bind to their own repeated
        /// element, with no wrapper.
        /// </summary>
        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines { get; set; }
        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines { get; set; }
        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines { get; set; }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }
        /// <summary>
        /// Stored as raw element text; nothing here interprets it as a bool.
        /// </summary>
        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { get; set; }
        /// <summary>
        /// Parses txnStrDate with exactly dateFormat under the current culture; a null or
        /// mismatched string makes the parse fail and the method return false.
        /// </summary>
        public bool Equals(string payee, string txnStrDate, string dateFormat)
        {
            DateTime txnDate;
            bool isValid = DateTime.TryParseExact(
              txnStrDate,
              dateFormat,
              null,
              DateTimeStyles.None,
              out txnDate);
            // Payee must be non-null once the date matches, because it is read only after both
            // date checks succeed.
            if (isValid && IsOnDay(txnDate) &&
                 Payee.FullName == payee)
                return true;
            return false;
        }
    }
}
