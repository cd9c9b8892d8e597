/*
 * Maps a general journal entry from a "JournalEntryRet" XML element, with currency settings and
 * separate debit and credit line lists. Both lists hold the same JournalLine type; only the XML
 * element each line came from tells debit apart from credit.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "JournalEntryRet")]
    public class JournalEntry : TxnEntity
    {
        #region property

        [XmlElement(ElementName = "IsAdjustment")]
        public string IsAdjustment { get; set; }

        [XmlElement(ElementName = "IsHomeCurrencyAdjustment")]
        public string IsHomeCurrencyAdjustment { get; set; }

        [XmlElement(ElementName = "IsAmountsEnteredInHomeCurrency")]
        public string IsAmountsEnteredInHomeCurrency { get; set; }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        /// <summary>
        /// Each JournalDebitLine element adds one entry in document order, so the debit and credit
        /// totals have to be summed from these two lists.
        /// </summary>
        [XmlElement(ElementName = "JournalDebitLine")]
        public List<JournalLine> DebitLines { get; set; }

        [XmlElement(ElementName = "JournalCreditLine")]
        public List<JournalLine> CreditLines { get; set; }
        #endregion
    }

    /// <summary>
    /// Carries no debit or credit flag of its own, so a line moved between DebitLines and
    /// CreditLines changes side. Amount stays unparsed text.
    /// </summary>
    public class JournalLine
    {
        #region property

        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account { get; set; }
        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }
        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }
        [XmlElement(ElementName = "EntityRef")]
        public FieldRefEntity Entity { get; set; }
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }
        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax { get; set; }
        [XmlElement(ElementName = "BillableStatus")]
        public string BillableStatus { get; set; }
        #endregion
    }
}
