/*
 * Maps an item group record, read or written under the root element ItemGroupRet, to its unit set,
 * tax code, bar code, description and member lines. It derives from ListEntity directly, so Item's
 * properties are not part of it.
 */
namespace Dalteren.PRIVERIO
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("ItemGroupRet")]
    public class ItemGroup : ListEntity
    {
        [XmlElement(ElementName = "UnitOfMeasureSetRef")]
        public FieldRefEntity UnitOfMeasureSet { get; set; }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue { get; set; }

        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDesc { get; set; }

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }

        /// <summary>
        /// Each repeated ItemGroupLine element becomes one list entry, with no wrapper element
        /// around them.
        /// </summary>
        [XmlElement(ElementName = "ItemGroupLine")]
        public List<ItemGroupLine> ItemGroupLines { get; set; }

        [XmlElement(ElementName = "IsPrintItemsInGroup")]
        public string IsPrintItemsInGroup { get; set; }

        [XmlElement(ElementName = "BarCode")]
        public FieldBarCode BarCode { get; set; }
    }
}
