/*
 * Maps one component line of a group item for XmlSerializer: a reference to the item, a
 * unit-of-measure string and a quantity, all stored without validation.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class ItemGroupLine : ListEntity
    {
        private FieldRefEntity item;
        private string unitOfMeasureSet;
        private string quantity;
        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
            }
        }

        /// <summary>
        /// The property is named UnitOfMeasureSet but binds to the UnitOfMeasure element, and it is
        /// a plain string, not a FieldRefEntity reference.
        /// </summary>
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasureSet
        {
            get
            {
                return unitOfMeasureSet;
            }
            set
            {
                unitOfMeasureSet = value;
            }
        }

        /// <summary>
        /// The quantity is stored as text, so callers must parse it and handle null when the
        /// element is missing.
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
