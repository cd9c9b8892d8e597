/*
 * Declares further serializable transaction records for the same XML mapping: a journal entry with
 * debit and credit lines, the line type both sides share, and a linked-transaction reference. Each
 * class only stores element text or nested references through field-backed or auto properties,
 * leaving parsing and validation to callers. JournalEntry and LinkedTxn derive from TxnEntity, and
 * LinkedTxn's two-argument constructor fills the inherited TxnID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Dalteren.PRIVERIO
{
    #region Journal Entry

    /// <summary>
    /// Sets the element name used when a JournalEntry is the root of what is serialized or read.
    /// </summary>
    [XmlRoot(ElementName = "JournalEntryRet")]
    public class JournalEntry : TxnEntity
    {
        /// <summary>
        /// Flags such as IsAdjustment are held as the element's raw text, not as booleans.
        /// </summary>
        private string isAdjustmentField;
        [XmlElement(ElementName = "IsAdjustment")]
        public string IsAdjustment
        {
            get { return isAdjustmentField; }
            set { isAdjustmentField = value; }
        }

        private string isHomeCurrencyAdjustmentField;
        [XmlElement(ElementName = "IsHomeCurrencyAdjustment")]
        public string IsHomeCurrencyAdjustment
        {
            get { return isHomeCurrencyAdjustmentField; }
            set { isHomeCurrencyAdjustmentField = value; }
        }

        private string isAmountsEnteredInHomeCurrencyField;
        [XmlElement(ElementName = "IsAmountsEnteredInHomeCurrency")]
        public string IsAmountsEnteredInHomeCurrency
        {
            get { return isAmountsEnteredInHomeCurrencyField; }
            set { isAmountsEnteredInHomeCurrencyField = value; }
        }

        private FieldRefEntity currencyField;
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get { return currencyField; }
            set { currencyField = value; }
        }

        private string exchangeRateField;
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get { return exchangeRateField; }
            set { exchangeRateField = value; }
        }

        /// <summary>
        /// Debit and credit lines share JournalLine and differ only by element name, so a line's
        /// side is known only from which list holds it. Each JournalDebitLine or JournalCreditLine
        /// element directly under the entry lands in the matching list, with no wrapper.
        /// </summary>
        private List<JournalLine> debitLines;
        [XmlElement(ElementName = "JournalDebitLine")]
        public List<JournalLine> DebitLines
        {
            get { return debitLines; }
            set { debitLines = value; }
        }

        private List<JournalLine> creditLines;
        [XmlElement(ElementName = "JournalCreditLine")]
        public List<JournalLine> CreditLines
        {
            get { return creditLines; }
            set { creditLines = value; }
        }

    }
    #endregion

    #region JOURNALS

    /// <summary>
    /// Has no XmlRoot; its element name comes from the JournalEntry property that holds it.
    /// </summary>
    public class JournalLine
    {
        private string txnLineIDField;
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID
        {
            get { return txnLineIDField; }
            set { txnLineIDField = value; }
        }

        private FieldRefEntity accountField;
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account
        {
            get { return accountField; }
            set { accountField = value; }
        }

        /// <summary>
        /// Kept as read; whether it debits or credits follows from the containing list, not from
        /// this value.
        /// </summary>
        private string amountField;
        [XmlElement(ElementName = "Amount")]
        public string Amount
        {
            get { return amountField; }
            set { amountField = value; }
        }

        private string memoField;
        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return memoField; }
            set { memoField = value; }
        }

        private FieldRefEntity entityField;
        [XmlElement(ElementName = "EntityRef")]
        public FieldRefEntity Entity
        {
            get { return entityField; }
            set { entityField = value; }
        }

        private FieldRefEntity classField;
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get { return classField; }
            set { classField = value; }
        }

        private FieldRefEntity itemSalesTaxField;
        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax
        {
            get { return itemSalesTaxField; }
            set { itemSalesTaxField = value; }
        }

        /// <summary>
        /// Kept as unchecked text, like the other status strings.
        /// </summary>
        private string billableStatusField;
        [XmlElement(ElementName = "BillableStatus")]
        public string BillableStatus
        {
            get { return billableStatusField; }
            set { billableStatusField = value; }
        }
    }
    #endregion JOURNALS


    #region Linked Transaction Line

    public class LinkedTxn : TxnEntity
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public LinkedTxn()
        {
        }
        /// <summary>
        /// Builds a reference from an ID and a type in code. LinkType, Amount and the remaining
        /// properties stay null.
        /// </summary>
        public LinkedTxn(string txnId, string txnType)
        {
            TxnID = txnId;
            TxnType = txnType;
        }
        private string txnTypeField;
        [XmlElement(ElementName = "TxnType")]
        public string TxnType
        {
            get { return txnTypeField; }
            set { txnTypeField = value; }
        }

        private string linkTypeField;
        [XmlElement(ElementName = "LinkType")]
        public string LinkType
        {
            get { return linkTypeField; }
            set { linkTypeField = value; }
        }

        private string amountField;
        [XmlElement(ElementName = "Amount")]
        public string Amount
        {
            get { return amountField; }
            set { amountField = value; }
        }
        /// <summary>
        /// Internal, so XmlSerializer skips it: it is neither written to nor filled from XML.
        /// </summary>
        internal string Name { get; set; }
        /// <summary>
        /// With no attribute, XmlSerializer maps this to an element named ARAccount rather than a
        /// name ending in Ref.
        /// </summary>
        public FieldRefEntity ARAccount {get;set;}
    }
    #endregion
}
