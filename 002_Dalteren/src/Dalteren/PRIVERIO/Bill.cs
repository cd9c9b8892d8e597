/*
 * Deserialization target for a single bill record under the BillRet root, adding vendor, account,
 * currency, terms, payment state and three kinds of line lists to TxnEntity. Each property maps to
 * the XML element named in its attribute, and amounts, dates and flags stay as raw strings. The
 * one piece of behavior, the three-argument Equals overload, matches a bill against a vendor name
 * and a formatted date string. It relies on IsOnDay from the base type for the day comparison.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Bill
    /// </summary>
    [XmlRoot("BillRet")]
    public class Bill : TxnEntity
    {
        private FieldRefEntity _vendor;
        private FieldAddr _vendorAddress;
        private FieldRefEntity _APAccount;
        /// <summary>
        /// The due date is stored as text, and unlike the date passed to Equals it is never parsed
        /// here.
        /// </summary>
        private string _dueDate;
        private FieldRefEntity _currency;
        private string _exchangeRate;
        /// <summary>
        /// This field is filled from the AmountDueInHomeCurrency element even though its property
        /// is named AmountInHomeCurrency. Renaming the property leaves the XML unchanged, but
        /// editing the attribute does not.
        /// </summary>
        private string _amtDueInHomeCurrency;
        private FieldRefEntity _terms;
        private string _memo;
        private string _linkToTxnID;
        /// <summary>
        /// The paid flag is text, so the value is kept exactly as received rather than as a bool.
        /// </summary>
        private string _isPaid;
        /// <summary>
        /// Each LinkedTxn element that appears directly under the bill adds one entry here; no
        /// wrapper element is expected.
        /// </summary>
        private List<LinkedTxn> _linkedTxns;
        /// <summary>
        /// Expense lines arrive in three separate lists: account lines from ExpenseLineRet, item
        /// lines from ItemLineRet and group lines from ItemGroupLineRet. Each list is filled only
        /// from its own repeated element.
        /// </summary>
        private List<FieldExpenseAccountLine> _expenseAccountLines;
        private List<FieldExpenseItemLine> _expenseItemLines;
        /// <summary>
        /// Group lines on a bill reuse the SalesGroupLine type.
        /// </summary>
        private List<SalesGroupLine> _expenseItemGroupLines;
        /// <summary>
        /// OpenAmount and AmountDue come from separate elements, and nothing in this class keeps
        /// them consistent with each other or with the line lists.
        /// </summary>
        private string _openAmt;
        private string _amtDue;
        private FieldRefEntity _salesTaxCode;
        /// <summary>
        /// The tax-inclusion flag is text, so any spelling the source sends is kept unchanged.
        /// </summary>
        private string _isTaxIncluded;

        /// <summary>
        /// Vendor Ref
        /// </summary>
        [XmlElement(ElementName = "VendorRef")]
        public FieldRefEntity Vendor
        {
            get { return _vendor; }
            set { _vendor = value; }
        }

        /// <summary>
        /// VendorAddress
        /// </summary>
        [XmlElement(ElementName = "VendorAddress")]
        public FieldAddr VendorAddress
        {
            get { return _vendorAddress; }
            set { _vendorAddress = value; }
        }

        /// <summary>
        /// AP Account
        /// </summary>
        [XmlElement(ElementName = "APAccountRef")]
        public FieldRefEntity APAccount
        {
            get { return _APAccount; }
            set { _APAccount = value; }
        }

        /// <summary>
        /// DueDate
        /// </summary>
        [XmlElement(ElementName = "DueDate")]
        public string DueDate
        {
            get { return _dueDate; }
            set { _dueDate = value; }
        }

        /// <summary>
        /// Currency
        /// </summary>
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        /// <summary>
        /// ExchangeRate
        /// </summary>
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get { return _exchangeRate; }
            set { _exchangeRate = value; }
        }

        /// <summary>
        /// AmountDueInHomeCurrency
        /// </summary>
        [XmlElement(ElementName = "AmountDueInHomeCurrency")]
        public string AmountInHomeCurrency
        {
            get { return _amtDueInHomeCurrency; }
            set { _amtDueInHomeCurrency = value; }
        }

        /// <summary>
        /// Terms Ref
        /// </summary>
        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms
        {
            get { return _terms; }
            set { _terms = value; }
        }

        /// <summary>
        /// Memo
        /// </summary>
        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return _memo; }
            set { _memo = value; }
        }

        /// <summary>
        /// LinkToTxnID
        /// </summary>
        [XmlElement(ElementName = "LinkToTxnID")]
        public string LinkToTxnID
        {
            get { return _linkToTxnID; }
            set { _linkToTxnID = value; }
        }

        /// <summary>
        /// IsPaid
        /// </summary>
        [XmlElement(ElementName = "IsPaid")]
        public string IsPaid
        {
            get { return _isPaid; }
            set { _isPaid = value; }
        }

        /// <summary>
        /// LinkedTxn List
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns
        {
            get { return _linkedTxns; }
            set { _linkedTxns = value; }
        }

        /// <summary>
        /// ExpenseAccountLine
        /// </summary>
        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines
        {
            get { return _expenseAccountLines; }
            set { _expenseAccountLines = value; }
        }

        /// <summary>
        /// ExpenseItemLines
        /// </summary>
        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines
        {
            get { return _expenseItemLines; }
            set { _expenseItemLines = value; }
        }

        /// <summary>
        /// ExpenseItemGroupLine
        /// </summary>
        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines
        {
            get { return _expenseItemGroupLines; }
            set { _expenseItemGroupLines = value; }
        }

        /// <summary>
        /// OpenAmount
        /// </summary>
        [XmlElement(ElementName = "OpenAmount")]
        public string OpenAmount
        {
            get { return _openAmt; }
            set { _openAmt = value; }
        }

        /// <summary>
        /// AmountDue
        /// </summary>
        [XmlElement(ElementName = "AmountDue")]
        public string AmountDue
        {
            get { return _amtDue; }
            set { _amtDue = value; }
        }

        /// <summary>
        /// SalesTaxCodeRef
        /// </summary>
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            get { return _salesTaxCode; }
            set { _salesTaxCode = value; }
        }

        /// <summary>
        /// IsTaxIncluded
        /// </summary>
        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded
        {
            get { return _isTaxIncluded; }
            set { _isTaxIncluded = value; }
        }

        /// <summary>
        /// Checks whether the bill has the given vendor and transaction date
        /// </summary>
        /// <param name="vendor"></param>
        /// <param name="txnStrDate"></param>
        /// <param name="dateFormat"></param>
        public bool Equals(String vendor, String txnStrDate, string dateFormat)
        {
            // Matches only when the date string parses exactly in dateFormat, the parsed value
            // falls on the day of TxnDate (read with the invariant culture), and the vendor's
            // FullName equals vendor; a time of day is ignored.
            DateTime dt;
            // A null format provider makes TryParseExact use the current culture's format info, so
            // culture-dependent parts of dateFormat are read in the running culture. A string that
            // does not parse returns false before Vendor is touched.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out dt))
                if (IsOnDay(dt))
                    if (Vendor.FullName == vendor)
                        return true;
            // Reached when the date fails to parse, falls on another day or names another vendor.
            // The vendor test is an ordinal, case-sensitive equality, so "ABC" does not match
            // "abc". Vendor must be set whenever the date matches, because FullName is read from
            // it without a check.
            return false;
        }
    }

}
