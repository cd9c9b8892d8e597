/*
 * Maps one transfer line element for XmlSerializer. Its references are nested FieldRefEntity
 * objects, and its other fields keep the element text as it arrived.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// One line of an inventory transfer; quantities stay raw text.
    /// </summary>
    public class InventoryTransferLine
    {
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }

        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item { get; set; }

        /// <summary>
        /// Read from its own element, separate from ToInventorySiteLocationRef. Either element may
        /// be absent, and its property then stays null.
        /// </summary>
        [XmlElement(ElementName = "FromInventorySiteLocationRef")]
        public FieldRefEntity FromInventorySiteLocation { get; set; }

        [XmlElement(ElementName = "ToInventorySiteLocationRef")]
        public FieldRefEntity ToInventorySiteLocation { get; set; }

        /// <summary>
        /// Text such as "5" is not parsed as a number here.
        /// </summary>
        [XmlElement(ElementName = "QuantityTransferred")]
        public string QuantityTransferred { get; set; }

        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement(ElementName = "LotNumber")]
        public string LotNumber { get; set; }
    }
}
