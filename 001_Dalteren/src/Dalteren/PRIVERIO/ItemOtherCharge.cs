/*
 * Extends Item for other-charge items with a purchase tax code and both sales/purchase field
 * groups; unlike ItemNonInventory, it has no part number element.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    public class ItemOtherCharge : Item
    {
        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode { get; set; }

        [XmlElement(ElementName = "SalesOrPurchase")]
        public FieldSalesOrPurchase SalesOrPurchase { get; set; }

        [XmlElement(ElementName = "SalesAndPurchase")]
        public FieldSalesAndPurchase SalesAndPurchase { get; set; }
    }
}
