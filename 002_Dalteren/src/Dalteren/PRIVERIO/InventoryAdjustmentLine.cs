/*
 * Maps one inventory adjustment line element for XmlSerializer. Each property with an XmlElement
 * attribute is read from, and written to, the child element of the given name, and a missing
 * element leaves its property unset. Quantities, values and dates stay as element text, so the
 * code that reads them does any parsing. The serializer never touches the two XmlIgnore
 * properties; they hold only what other code assigns.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// One line of an inventory adjustment; quantities and values stay raw text.
    /// </summary>
    public class InventoryAdjustmentLine
    {
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }

        /// <summary>
        /// The ItemRef element maps onto a nested FieldRefEntity rather than a plain string.
        /// </summary>
        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item { get; set; }

        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement(ElementName = "SerialNumberAddedOrRemoved")]
        public string SerialNumberAddedOrRemoved { get; set; }

        [XmlElement(ElementName = "LotNumber")]
        public string LotNumber { get; set; }

        [XmlElement(ElementName = "ExpirationDateForSerialLotNumber")]
        public string ExpirationDateForSerialLotNumber { get; set; }

        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }

        /// <summary>
        /// Kept as text, so a value such as "-2" is not checked as a number here.
        /// </summary>
        [XmlElement(ElementName = "QuantityDifference")]
        public string QuantityDifference { get; set; }

        [XmlElement(ElementName = "ValueDifference")]
        public string ValueDifference { get; set; }

        [XmlElement(ElementName = "NewQuantity")]
        public string NewQuantity { get; set; }

        [XmlElement(ElementName = "NewValue")]
        public string NewValue { get; set; }

        [XmlElement(ElementName = "CountAdjustment")]
        public string CountAdjustment { get; set; }

        /// <summary>
        /// XmlSerializer skips this property on read and on write, so it stays null after
        /// deserializing until code sets it.
        /// </summary>
        [XmlIgnore]
        public string AddSerialNumber { get; set; }

        [XmlIgnore]
        public string RemoveSerialNumber { get; set; }
    }
}
