/*
 * Binds one deposit line to XML for XmlSerializer. Each property maps to a named element, links to
 * other records come in as FieldRefEntity values, and memo, check number and amount stay raw text.
 * Public members inherited from LinkedTxn are serialized along with these.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    public class DepositLine : LinkedTxn
    {
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID {
            get;
            set;
        }

        [XmlElement(ElementName = "PaymentTxnID")]
        public string PaymentTxnID {
            get;
            set;
        }

        [XmlElement(ElementName = "EntityRef")]
        public FieldRefEntity Entity {
            get;
            set;
        }

        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account {
            get;
            set;
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo {
            get;
            set;
        }

        [XmlElement(ElementName = "CheckNumber")]
        public string CheckNumber {
            get;
            set;
        }

        [XmlElement(ElementName = "PaymentMethodRef")]
        public FieldRefEntity PaymentMethod {
            get;
            set;
        }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class {
            get;
            set;
        }

        /// <summary>
        /// Amount is held as a string, so no number parsing happens during deserialization. A
        /// malformed value shows up only where a caller converts it.
        /// </summary>
        [XmlElement(ElementName = "Amount")]
        public string Amount {
            get;
            set;
        }
    }
}
