/*
 * Maps a CreditCardCreditRet XML element onto an object through XmlSerializer, adding card
 * account, payee, amounts, currency and expense or item lines to the fields inherited from
 * TxnEntity. Amounts and flags stay as raw element text, with no numeric parsing. Equals lets
 * callers match a record against a payee name and a date string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("CreditCardCreditRet")]
    public class CreditCardCredit : TxnEntity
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
        /// With no wrapper element, each repeated ExpenseLineRet sibling becomes one list entry, in
        /// document order.
        /// </summary>
        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines { get; set; }

        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines { get; set; }

        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines { get; set; }

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { get; set; }
        /// <summary>
        /// This overloads rather than overrides object.Equals. The payee check uses string ==, so
        /// it is ordinal and case-sensitive, and a null payee argument matches only a null
        /// FullName.
        /// </summary>
        public bool Equals(string payee, string txnStrDate, string dateFormat)
        {
            // The date must match dateFormat exactly under the current culture and fall on the day
            // of TxnDate. Payee is read only once the date matches.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None,out DateTime finalDate) && IsOnDay(finalDate) && Payee != null && Payee.FullName == payee) return true;
            return false;
        }
    }
}
