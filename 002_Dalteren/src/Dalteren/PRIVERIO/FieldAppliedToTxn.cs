/*
 * Serializes an entry applied to a transaction as XML. It holds the transaction type, amounts kept
 * as strings, discount account and class references, and repeated LinkedTxn and SetCredit
 * elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldAppliedToTxn : TxnEntity
    {
        [XmlElement(ElementName = "TxnType")]
        public string TxnType { get; set; }
        [XmlElement(ElementName = "BalanceRemaining")]
        public string BalanceRemainingAmount { get; set; }
        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }
        [XmlElement(ElementName = "DiscountAmount")]
        public string DiscountAmount { get; set; }
        [XmlElement(ElementName = "DiscountAccountRef")]
        public FieldRefEntity DiscountAccount { get; set; }
        [XmlElement(ElementName = "DiscountClassRef")]
        public FieldRefEntity DiscountClass { get; set; }
        [XmlElement("LinkedTxn")]
        public List<LinkedTxn> LinkedTxns { get; set; }
        [XmlElement("SetCredit")]
        public List<FieldSetCredit> SetCredits { get; set; }
        /// <summary>
        /// This value is excluded from the XML, so it only travels in memory.
        /// </summary>
        [XmlIgnore]
        public string UseMacroId { get; set; }

        public FieldAppliedToTxn()
            : base()
        {
            // Only SetCredits starts as an empty list; LinkedTxns stays null until it is assigned
            // or filled by deserialization.
            this.SetCredits = new List<FieldSetCredit>();
        }
    }
}
