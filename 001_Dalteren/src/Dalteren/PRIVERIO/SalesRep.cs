/*
 * Maps a SalesRepRet XML element through XmlSerializer, adding the rep's Initial text and a
 * SalesRepEntityRef reference to what ListEntity supplies; both are null when their elements are
 * absent.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "SalesRepRet")]
    public class SalesRep : ListEntity
    {
        private string initial;
        private FieldRefEntity salesRepEntity;
       
        [XmlElement(ElementName = "Initial")]
        public string Initial
        {
            get { return this.initial; }
            set { this.initial = value; }
        }

        [XmlElement(ElementName = "SalesRepEntityRef")]
        public FieldRefEntity SalesRepEntity
        {
            get { return this.salesRepEntity; }
            set { this.salesRepEntity = value; }
        }
    }
}
