/*
 * Holds one component line of an assembly build, read from XML as an item reference, a description
 * and a quantity kept as a string.
 */
using System.Xml.Serialization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class ComponentItemLine 
    {
        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item { get; set; }

        [XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }

        [XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }

        public ComponentItemLine() { }

       
    }
}
