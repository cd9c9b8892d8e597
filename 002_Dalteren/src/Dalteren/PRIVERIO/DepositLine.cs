/*
 * Describes one deposit line that XmlSerializer reads from or writes to XML, binding each property
 * to the element named in its attribute. It extends LinkedTxn, so the inherited members are
 * serialized alongside these.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class DepositLine : LinkedTxn
    {
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }

        [XmlElement(ElementName = "PaymentTxnID")]
        public string PaymentTxnID { get; set; }

        [XmlElement(ElementName = "EntityRef")]
        public FieldRefEntity Entity { get; set; }

        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        [XmlElement(ElementName = "CheckNumber")]
        public string CheckNumber { get; set; }

        [XmlElement(ElementName = "PaymentMethodRef")]
        public FieldRefEntity PaymentMethod { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        /// <summary>
        /// Stored as the raw element text, so deserialization does no numeric check and callers
        /// must parse it.
        /// </summary>
        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }
    }
}
