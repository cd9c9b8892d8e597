/*
 * Maps a SalesRepRet XML element for XmlSerializer, adding initials and a FieldRefEntity reference
 * to the inherited ListEntity members.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "SalesRepRet")]
    public class SalesRep : ListEntity
    {
        [XmlElement(ElementName = "Initial")]
        public string Initial { get; set; }

        [XmlElement(ElementName = "SalesRepEntityRef")]
        public FieldRefEntity SalesRepEntity { get; set; }
    }

}
