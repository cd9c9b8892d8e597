/*
 * Maps a check transaction read from a CheckRet XML element onto properties. Amounts, rates and
 * flags stay as raw text. Expense, item and item-group lines are gathered into separate lists. Its
 * Equals overload matches a check by payee name and transaction day, using the same steps as bill
 * payments and credit card charges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRootAttribute("CheckRet")]
    public class Check : TxnEntity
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
        [XmlElement(ElementName = "Address")]
        public FieldAddr Address { get; set; }
        /// <summary>
        /// Address and AddressBlock share the FieldAddr type but bind to two separate elements.
        /// </summary>
        [XmlElement(ElementName = "AddressBlock")]
        public FieldAddr AddressBlock { get; set; }
        /// <summary>
        /// Repeated LinkedTxn children map straight into this list with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns { get; set; }
        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines { get; set; }
        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines { get; set; }
        /// <summary>
        /// Item group lines reuse the SalesGroupLine type rather than a type specific to expenses.
        /// </summary>
        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines { get; set; }
        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted { get; set; }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }
        /// <summary>
        /// Kept as the element's text, not parsed into a bool, so callers compare strings.
        /// </summary>
        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { get; set; }
        /// <summary>
        /// Returns false when the text does not fit dateFormat exactly. For example, with format
        /// yyyy-MM-dd, an input with a trailing time part fails to parse, and IsOnDay is never
        /// consulted.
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
            // Payee is dereferenced only after both date checks succeed. The name comparison is
            // ordinal and case-sensitive, so a difference in case alone gives false.
            if (isValid && IsOnDay(txnDate) &&
                 Payee.FullName == payee)
                return true;
            return false;
        }
    }
}
