/*
 * Describes the XML shape that the derived item kinds share, adding tax code, bar code, class and
 * unit-of-measure references to ListEntity.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    public class Item : ListEntity
    {
        /// <summary>
        /// XmlSerializer skips this property and ItemSubtype, so they hold only values that code
        /// assigns.
        /// </summary>
        [XmlIgnore]
        public string ItemType { get; set; }

        [XmlIgnore]
        public string ItemSubtype { get; set; }

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }

        [XmlElement(ElementName = "BarCode")]
        public FieldBarCode BarCode { get; set; }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "UnitOfMeasureSetRef")]
        public FieldRefEntity UnitOfMeasureSet { get; set; }
    }
}
