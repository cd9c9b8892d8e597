/*
 * Maps an ItemSalesTaxGroupRet XML element onto a ListEntity subclass that refers to the sales tax
 * items it groups.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemSalesTaxGroupRet")]
    public class ItemSalesTaxGroup : ListEntity
    {
        [XmlIgnore]
        public FieldBarCode BarCode { get; set; }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue { get; set; }

        /// <summary>
        /// Because XmlElement is on a List, each ItemSalesTaxRef element sits directly under the
        /// root with no wrapper element. Each one becomes one list entry, in document order.
        /// </summary>
        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public List<FieldRefEntity> ItemSalesTax { get; set; }

        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDescription { get; set; }
    }
}
