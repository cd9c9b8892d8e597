/*
 * Extends Item for non-inventory items with a purchase tax code, a part number and the two
 * sales/purchase field groups, each serialized as its own nested element.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    public class ItemNonInventory : Item
    {
        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode { get; set; }

        [XmlElement(ElementName = "SalesOrPurchase")]
        public FieldSalesOrPurchase SalesOrPurchase { get; set; }

        [XmlElement(ElementName = "SalesAndPurchase")]
        public FieldSalesAndPurchase SalesAndPurchase { get; set; }

        [XmlElement(ElementName = "ManufacturerPartNumber")]
        public string ManufacturerPartNumber { get; set; }
    }
}
