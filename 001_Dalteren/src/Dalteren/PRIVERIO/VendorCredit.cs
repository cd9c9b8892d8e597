/*
 * Holds one vendor credit transaction bound by XmlSerializer to the root VendorCreditRet, with
 * references, amounts kept as text, and repeated child lines. The lists carry linked transactions
 * and three kinds of expense line, and an Equals overload matches a credit to a vendor on a given
 * day.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("VendorCreditRet")]
    public class VendorCredit : TxnEntity
    {
        /// <summary>
        /// Reference fields are nested objects whose FullName is what Equals compares; amounts and
        /// flags such as isTaxIncluded stay as unparsed strings.
        /// </summary>
        private FieldRefEntity vendor;
        private FieldRefEntity aPAccount;
        private string creditAmount;
        private FieldRefEntity currency;
        private string exchangeRate;
        private string amountInHomeCurrency;
        private string memo;
        private List<LinkedTxn> linkedTxns;
        private List<FieldExpenseAccountLine> expenseAccountLines;
        private List<FieldExpenseItemLine> expenseItemLines;
        private List<SalesGroupLine> expenseItemGroupLines;
        private string openAmount;
        private FieldRefEntity salesTaxCode;
        private string isTaxIncluded;

        [XmlElement(ElementName = "VendorRef")]
        public FieldRefEntity Vendor
        {
            get { return vendor; }
            set { vendor = value; }
        }

        [XmlElement(ElementName = "APAccountRef")]
        public FieldRefEntity APAccount
        {
            get { return aPAccount; }
            set { aPAccount = value; }
        }

        [XmlElement(ElementName = "CreditAmount")]
        public string CreditAmount
        {
            get { return creditAmount; }
            set { creditAmount = value; }
        }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get { return currency; }
            set { currency = value; }
        }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get { return exchangeRate; }
            set { exchangeRate = value; }
        }

        /// <summary>
        /// The element is CreditAmountInHomeCurrency while the property drops the Credit prefix, so
        /// trace XML by element name, not property name.
        /// </summary>
        [XmlElement(ElementName = "CreditAmountInHomeCurrency")]
        public string AmountInHomeCurrency
        {
            get { return amountInHomeCurrency; }
            set { amountInHomeCurrency = value; }
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        /// <summary>
        /// XmlElement on a list makes each repeated LinkedTxn element an item directly under the
        /// credit, with no wrapping element; the three line lists below follow the same rule.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns
        {
            get { return linkedTxns; }
            set { linkedTxns = value; }
        }

        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines
        {
            get { return expenseAccountLines; }
            set { expenseAccountLines = value; }
        }

        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines
        {
            get { return expenseItemLines; }
            set { expenseItemLines = value; }
        }

        /// <summary>
        /// Group lines reuse the SalesGroupLine type rather than an expense-specific one.
        /// </summary>
        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines
        {
            get { return expenseItemGroupLines; }
            set { expenseItemGroupLines = value; }
        }

        [XmlElement(ElementName = "OpenAmount")]
        public string OpenAmount
        {
            get { return openAmount; }
            set { openAmount = value; }
        }

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            get { return salesTaxCode; }
            set { salesTaxCode = value; }
        }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded
        {
            get { return isTaxIncluded; }
            set { isTaxIncluded = value; }
        }

        public bool Equals(string vendor, string txnStrDate, string dateFormat)
        {
            // Same match rule as the vehicle mileage record: exact-format date on the day of
            // TxnDate and a case-sensitive vendor full name. An unparsable date returns false before
            // Vendor is read; a null Vendor with a good date throws.
            DateTime dtIndex;
            // Like the vehicle overload this is not object.Equals, so List.Contains or dictionary
            // keys ignore it. With dateFormat "yyyy-MM-dd", a string with a time part attached
            // fails the exact parse and returns false; a vendor name with a trailing space also
            // gives false, as no trimming is done.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out dtIndex) &&
                IsOnDay(dtIndex) &&
                this.Vendor.FullName == vendor)
                return true;
            else
                return false;
        }
    }
}
