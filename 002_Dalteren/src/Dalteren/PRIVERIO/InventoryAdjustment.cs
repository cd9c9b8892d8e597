/*
 * Maps an InventoryAdjustmentRet XML record onto properties through XmlSerializer attributes. It
 * holds header references to account, site, customer and class, a memo, and the repeated
 * adjustment line elements gathered into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Makes InventoryAdjustmentRet the accepted root element name when this type is deserialized
    /// directly.
    /// </summary>
    [XmlRoot("InventoryAdjustmentRet")]
    public class InventoryAdjustment : TxnEntity
    {
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account { get; set; }

        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite { get; set; }

        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        /// <summary>
        /// Get all inventory adjustment line
        /// </summary>
        [XmlElement(ElementName = "InventoryAdjustmentLineRet")]
        public List<InventoryAdjustmentLine> InventoryAdjustmentLine { get; set; }
    }
}
