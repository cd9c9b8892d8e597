/*
 * Extends Item with the sales, purchase, account, vendor and stock-level fields of an inventory
 * item. In XML its elements follow Item's, because XmlSerializer writes base-class members first.
 * Prices, costs and quantities are held as strings, so they pass through exactly as written and
 * are never parsed here.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    public class ItemInventory : Item
    {
        [XmlElement(ElementName = "ManufacturerPartNumber")]
        public string ManufacturerPartNumber { get; set; }

        [XmlElement(ElementName = "SalesDesc")]
        public string SalesDescription { get; set; }

        [XmlElement(ElementName = "SalesPrice")]
        public string SalesPrice { get; set; }

        [XmlElement(ElementName = "IncomeAccountRef")]
        public FieldRefEntity IncomeAccount { get; set; }

        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode { get; set; }

        [XmlElement(ElementName = "PurchaseDesc")]
        public string PurchaseDescription { get; set; }

        [XmlElement(ElementName = "PurchaseCost")]
        public string PurchaseCost { get; set; }

        [XmlElement(ElementName = "COGSAccountRef")]
        public FieldRefEntity COGSAccount { get; set; }

        /// <summary>
        /// Each Ref property holds a FieldRefEntity, which is written as a nested element under the
        /// given name, such as PrefVendorRef.
        /// </summary>
        [XmlElement(ElementName = "PrefVendorRef")]
        public FieldRefEntity PrefVendor { get; set; }

        [XmlElement(ElementName = "AssetAccountRef")]
        public FieldRefEntity AssetAccount { get; set; }

        [XmlElement(ElementName = "ReorderPoint")]
        public string ReorderPoint { get; set; }

        [XmlElement(ElementName = "Max")]
        public string Max { get; set; }

        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand { get; set; }

        /// <summary>
        /// TotalValue and InventoryDate are neither read from nor written to XML, so they hold only
        /// values that code assigns.
        /// </summary>
        [XmlIgnore]
        public string TotalValue { get; set; }

        [XmlIgnore]
        public string InventoryDate { get; set; }

        [XmlElement(ElementName = "AverageCost")]
        public string AverageCost { get; set; }

        [XmlElement(ElementName = "QuantityOnOrder")]
        public string QuantityOnOrder { get; set; }

        [XmlElement(ElementName = "QuantityOnSalesOrder")]
        public string QuantityOnSalesOrder { get; set; }
    }
}
