/*
 * Maps one component line of a returned item record onto an object through XmlSerializer
 * attributes, with each child element bound to one property. The item, site and site location
 * references are read into FieldRefEntity objects. All other values, including quantities and the
 * expiration date, stay as raw strings with no parsing or validation. The XmlRoot name applies
 * only when this class is deserialized as the root element.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    //<ComponentItemLineRet>
    //<ItemRef>
    //<ListID >100000016 - 1234739954 </ListID>
    //<FullName > VLS04840 - Fasteners: Climate Controll Panel One Quick</FullName>
    //</ ItemRef >
    //<Desc > Climate Control Panel One Quick </Desc>
    //<QuantityOnHand > 00000000.00000</QuantityOnHand>
    //<QuantityNeeded > 00000000.00000</QuantityNeeded>
    //</ ComponentItemLine >
    [XmlRoot(ElementName = "ComponentItemLineRet")]
    public class ComponentItemLine
    {
        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item { get; set; }

        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite { get; set; }

        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }

        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }


        [XmlElement(ElementName = "LotNumber")]
        public string LotNumber { get; set; }

        [XmlElement(ElementName = "ExpirationDateForSerialLotNumber")]
        public string ExpirationDateForSerialLotNumber { get; set; }

        [XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }

        /// <summary>
        /// Quantities stay strings, so padded text such as the sample's keeps its exact form, and
        /// any arithmetic must parse it first.
        /// </summary>
        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand { get; set; }

        [XmlElement(ElementName = "QuantityNeeded")]
        public string QuantityNeeded { get; set; }

    }

}
