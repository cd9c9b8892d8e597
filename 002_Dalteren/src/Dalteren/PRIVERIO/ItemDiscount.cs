/*
 * Maps a discount item record, rooted at ItemDiscountRet, onto properties for XmlSerializer in the
 * same pattern as the assembly item: references as FieldRefEntity, values as strings, and the
 * barcode object excluded in favour of BarCodeValue.
 */
using System;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemDiscountRet")]
    public class ItemDiscount : ListEntity
    {
        [XmlIgnore()]
        public FieldBarCode BarCode { get; set; }
        [XmlElement(ElementName = "BarCodeValue")]
        public String BarCodeValue { get; set; }
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }
        [XmlElement(ElementName = "ItemDesc")]
        public String ItemDesc { get; set; }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }
        /// <summary>
        /// Rate and percent are separate elements, each kept as unparsed text.
        /// </summary>
        [XmlElement(ElementName = "DiscountRate")]
        public String DiscountRate { get; set; }
        [XmlElement(ElementName = "DiscountRatePercent")]
        public String DiscountRatePercent { get; set; }
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account { get; set; }
        public ItemDiscount() { }
    }
}
