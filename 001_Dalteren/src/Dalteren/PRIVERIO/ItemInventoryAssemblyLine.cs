/*
 * Maps one component of an assembly for XmlSerializer: a reference to the inventory item and its
 * quantity as text. ItemAssembly holds these as repeated elements.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class ItemInventoryAssemblyLine : ListEntity
    {
        private FieldRefEntity itemInventory;
        private string quantity;
        [XmlElement(ElementName = "ItemInventoryRef")]
        public FieldRefEntity ItemInventory
        {
            get
            {
                return itemInventory;
            }
            set
            {
                itemInventory = value;
            }
        }

        /// <summary>
        /// The quantity is stored as raw text, not a number, so any parsing or range check falls to
        /// the caller.
        /// </summary>
        [XmlElement(ElementName = "Quantity")]
        public string Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
            }
        }
    }
}
