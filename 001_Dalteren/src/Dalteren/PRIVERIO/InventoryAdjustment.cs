/*
 * Binds an InventoryAdjustmentRet element to properties through XmlSerializer, with linked records
 * as FieldRefEntity values and a list of adjustment lines. The transaction fields come from
 * TxnEntity.
 */
namespace Dalteren.PRIVERIO
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("InventoryAdjustmentRet")]
    public class InventoryAdjustment : TxnEntity
    {
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account {
            get;
            set;
        }

        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite {
            get;
            set;
        }

        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer {
            get;
            set;
        }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class {
            get;
            set;
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo {
            get;
            set;
        }

        /// <summary>
        /// Each repeated InventoryAdjustmentLineRet child becomes one list entry. The property
        /// shares its element type's name even though it holds many lines.
        /// </summary>
        [XmlElement(ElementName = "InventoryAdjustmentLineRet")]
        public List<InventoryAdjustmentLine> InventoryAdjustmentLine {
            get;
            set;
        }
    }
}
