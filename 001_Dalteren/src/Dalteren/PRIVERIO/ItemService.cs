/*
 * Extends Item for service items with the same three extra elements as ItemOtherCharge: purchase
 * tax code, SalesOrPurchase and SalesAndPurchase.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    public class ItemService : Item
    {
        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode { get; set; }

        [XmlElement(ElementName = "SalesOrPurchase")]
        public FieldSalesOrPurchase SalesOrPurchase { get; set; }

        [XmlElement(ElementName = "SalesAndPurchase")]
        public FieldSalesAndPurchase SalesAndPurchase { get; set; }
    }
}
