/*
 * XML-mapped holder for a credit transaction ID, an applied amount kept as text, and a boolean
 * Override element.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldSetCredit
    {
        [XmlElement(ElementName = "CreditTxnID")]
        public string CreditTxnID { get; set; }

        [XmlElement(ElementName = "AppliedAmount")]
        public string AppliedAmount { get; set; }

        [XmlElement(ElementName = "Override")]
        public bool Override { get; set; }
    }
}
