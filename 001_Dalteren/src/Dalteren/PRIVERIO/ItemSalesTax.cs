/*
 * Maps an ItemSalesTaxRet XML element onto a ListEntity subclass. The tax rate is held as raw
 * element text, and the class and tax vendor are held as FieldRefEntity references.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemSalesTaxRet")]
    public class ItemSalesTax : ListEntity
    {
        [XmlIgnore]
        public FieldBarCode BarCode { get; set; }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDescription { get; set; }

        /// <summary>
        /// Stored as a string, so the rate text is kept as is, with no numeric parsing.
        /// </summary>
        [XmlElement(ElementName = "TaxRate")]
        public string TaxRate { get; set; }

        [XmlElement(ElementName = "TaxVendorRef")]
        public FieldRefEntity TaxVendor { get; set; }        
    }
}
