/*
 * Plain data holders that XmlSerializer maps to and from item records: four item kinds extend
 * Item, and an item group with its lines extends ListEntity. Each property wraps a private backing
 * field and carries an XmlElement name, so the element name, not the C# name, fixes the XML shape.
 * Prices, costs and quantities are kept as strings, so no parsing or range check happens here and
 * text passes through unchanged. Two inventory properties are marked XmlIgnore and are set only by
 * code.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Adds a purchase tax code and two sales/purchase blocks to the members inherited from Item.
    /// ItemOtherCharge and ItemNonInventory declare the same three properties separately, so an
    /// element-name change must be repeated in each class to keep their XML alike.
    /// </summary>
    public class ItemService : Item
    {
        private FieldRefEntity purchaseTaxCode;
        /// <summary>
        /// The element name keeps the Ref suffix while the property drops it; XML readers and
        /// writers only ever see PurchaseTaxCodeRef.
        /// </summary>
        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode
        {
            get { return this.purchaseTaxCode; }
            set { this.purchaseTaxCode = value; }
        }

        /// <summary>
        /// SalesOrPurchase and SalesAndPurchase are independent elements; nothing here stops both
        /// being set, and XmlSerializer writes each one that is non-null.
        /// </summary>
        private FieldSalesOrPurchase salesOrPurchase;
        [XmlElement(ElementName = "SalesOrPurchase")]
        public FieldSalesOrPurchase SalesOrPurchase
        {
            get { return this.salesOrPurchase; }
            set { this.salesOrPurchase = value; }
        }

        private FieldSalesAndPurchase salesAndPurchase;
        [XmlElement(ElementName = "SalesAndPurchase")]
        public FieldSalesAndPurchase SalesAndPurchase
        {
            get { return this.salesAndPurchase; }
            set { this.salesAndPurchase = value; }
        }
    }

    /// <summary>
    /// Declares the same three properties as ItemService, with identical element names, as its own
    /// members.
    /// </summary>
    public class ItemOtherCharge : Item
    {
        private FieldRefEntity purchaseTaxCode;
        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode
        {
            get { return this.purchaseTaxCode; }
            set { this.purchaseTaxCode = value; }
        }

        private FieldSalesOrPurchase salesOrPurchase;
        [XmlElement(ElementName = "SalesOrPurchase")]
        public FieldSalesOrPurchase SalesOrPurchase
        {
            get { return this.salesOrPurchase; }
            set { this.salesOrPurchase = value; }
        }

        private FieldSalesAndPurchase salesAndPurchase;
        [XmlElement(ElementName = "SalesAndPurchase")]
        public FieldSalesAndPurchase SalesAndPurchase
        {
            get { return this.salesAndPurchase; }
            set { this.salesAndPurchase = value; }
        }
    }

    /// <summary>
    /// Repeats the ItemService properties and adds a manufacturer part number.
    /// </summary>
    public class ItemNonInventory : Item
    {
        private FieldRefEntity purchaseTaxCode;
        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode
        {
            get { return this.purchaseTaxCode; }
            set { this.purchaseTaxCode = value; }
        }

        private FieldSalesOrPurchase salesOrPurchase;
        [XmlElement(ElementName = "SalesOrPurchase")]
        public FieldSalesOrPurchase SalesOrPurchase
        {
            get { return this.salesOrPurchase; }
            set { this.salesOrPurchase = value; }
        }

        private FieldSalesAndPurchase salesAndPurchase;
        [XmlElement(ElementName = "SalesAndPurchase")]
        public FieldSalesAndPurchase SalesAndPurchase
        {
            get { return this.salesAndPurchase; }
            set { this.salesAndPurchase = value; }
        }

        /// <summary>
        /// Free text with no format check; an empty string is written as an empty element, while
        /// null omits the element.
        /// </summary>
        private string manufacturerPartNumber;
        [XmlElement(ElementName = "ManufacturerPartNumber")]
        public string ManufacturerPartNumber
        {
            get { return this.manufacturerPartNumber; }
            set { this.manufacturerPartNumber = value; }
        }
    }

    /// <summary>
    /// Carries sales data (description, price, income account), purchase data (description, cost,
    /// COGS account, preferred vendor, tax code) and stock figures as direct members. Unlike the
    /// other three item kinds it declares no SalesOrPurchase or SalesAndPurchase block.
    /// </summary>
    public class ItemInventory : Item
    {
        private string manufacturerPartNumber;
        [XmlElement(ElementName = "ManufacturerPartNumber")]
        public string ManufacturerPartNumber
        {
            get { return this.manufacturerPartNumber; }
            set { this.manufacturerPartNumber = value; }
        }

        private string salesDescription;
        [XmlElement(ElementName = "SalesDesc")]
        public string SalesDescription
        {
            get { return this.salesDescription; }
            set { this.salesDescription = value; }
        }


        /// <summary>
        /// Held as a string, so a value such as "12.50" round-trips exactly as read; callers must
        /// parse it before doing arithmetic.
        /// </summary>
        private string salesPrice;
        [XmlElement(ElementName = "SalesPrice")]
        public string SalesPrice
        {
            get { return this.salesPrice; }
            set { this.salesPrice = value; }
        }


        private FieldRefEntity incomeAccount;
        [XmlElement(ElementName = "IncomeAccountRef")]
        public FieldRefEntity IncomeAccount
        {
            get { return this.incomeAccount; }
            set { this.incomeAccount = value; }
        }

        private FieldRefEntity purchaseTaxCode;
        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode
        {
            get { return this.purchaseTaxCode; }
            set { this.purchaseTaxCode = value; }
        }


        private string purchaseDescription;
        [XmlElement(ElementName = "PurchaseDesc")]
        public string PurchaseDescription
        {
            get { return this.purchaseDescription; }
            set { this.purchaseDescription = value; }
        }


        /// <summary>
        /// PurchaseCost, like SalesPrice, stays text, so a blank or non-numeric value is accepted
        /// here and only fails where it is later parsed.
        /// </summary>
        private string purchaseCost;
        [XmlElement(ElementName = "PurchaseCost")]
        public string PurchaseCost
        {
            get { return this.purchaseCost; }
            set { this.purchaseCost = value; }
        }

        /// <summary>
        /// Account and vendor references use FieldRefEntity objects, so each is a nested element
        /// rather than a plain value.
        /// </summary>
        private FieldRefEntity cogsAccount;
        [XmlElement(ElementName = "COGSAccountRef")]
        public FieldRefEntity COGSAccount
        {
            get { return this.cogsAccount; }
            set { this.cogsAccount = value; }
        }

        private FieldRefEntity prefVendor;
        [XmlElement(ElementName = "PrefVendorRef")]
        public FieldRefEntity PrefVendor
        {
            get { return this.prefVendor; }
            set { this.prefVendor = value; }
        }
    
        private FieldRefEntity assetAccount;
        [XmlElement(ElementName = "AssetAccountRef")]
        public FieldRefEntity AssetAccount
        {
            get { return this.assetAccount; }
            set { this.assetAccount = value; }
        }

        /// <summary>
        /// ReorderPoint and Max are both text; nothing here checks that either is numeric or that
        /// the reorder point lies below Max.
        /// </summary>
        private string reorderPoint;
        [XmlElement(ElementName = "ReorderPoint")]
        public string ReorderPoint
        {
            get { return this.reorderPoint; }
            set { this.reorderPoint = value; }
        }

        private string max;
        [XmlElement(ElementName = "Max")]
        public string Max
        {
            get { return this.max; }
            set { this.max = value; }
        }


        /// <summary>
        /// The stock quantities below are read straight from their elements; none are derived from
        /// other fields in this class.
        /// </summary>
        private string quantityOnHand;
        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand
        {
            get { return this.quantityOnHand; }
            set { this.quantityOnHand = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this property out of both reading and writing, so after deserialization
        /// it stays null until code assigns it.
        /// </summary>
        private string totalValue;
        [XmlIgnore()]
        public string TotalValue
        {
            get { return this.totalValue; }
            set { this.totalValue = value; }
        }

        /// <summary>
        /// Also ignored by XmlSerializer; the value is a string, so any date format is the setter's
        /// concern.
        /// </summary>
        private string inventoryDate;
        [XmlIgnore()]
        public string InventoryDate
        {
            get { return this.inventoryDate; }
            set { this.inventoryDate = value; }
        }

        private string averageCost;
        [XmlElement(ElementName = "AverageCost")]
        public string AverageCost
        {
            get { return this.averageCost; }
            set { this.averageCost = value; }
        }

        private string quantityOnOrder;
        [XmlElement(ElementName = "QuantityOnOrder")]
        public string QuantityOnOrder
        {
            get { return this.quantityOnOrder; }
            set { this.quantityOnOrder = value; }
        }

        private string quantityOnSalesOrder;
        [XmlElement(ElementName = "QuantityOnSalesOrder")]
        public string QuantityOnSalesOrder
        {
            get { return this.quantityOnSalesOrder; }
            set { this.quantityOnSalesOrder = value; }
        }
    }

    /// <summary>
    /// XmlRoot makes ItemGroupRet the document element when a group is serialized on its own; when
    /// nested under another class, that property's attribute names it instead. It extends
    /// ListEntity, not Item, so Item's members do not apply.
    /// </summary>
    [XmlRoot(ElementName = "ItemGroupRet")]
    public class ItemGroup : ListEntity
    {
        private FieldRefEntity unitOfMeasureSet;
        [XmlElement(ElementName = "UnitOfMeasureSetRef")]
        public FieldRefEntity UnitOfMeasureSet
        {
            get { return this.unitOfMeasureSet; }
            set { this.unitOfMeasureSet = value; }
        }

        private string barCodeValue;
        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue
        {
            get { return this.barCodeValue; }
            set { this.barCodeValue = value; }
        }


        private string itemDesc;
        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDesc
        {
            get { return this.itemDesc; }
            set { this.itemDesc = value; }
        }

        private FieldRefEntity salesTaxCode;
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            get { return this.salesTaxCode; }
            set { this.salesTaxCode = value; }
        }

        /// <summary>
        /// Starting with an empty list means a new group, or one read from XML with no lines,
        /// exposes an empty list rather than null. XmlElement on the list writes each line as a
        /// repeated ItemGroupLine element with no wrapper. The setter accepts any list, null
        /// included.
        /// </summary>
        private List<ItemGroupLine> itemGroupLines = new List<ItemGroupLine>();
        [XmlElement(ElementName = "ItemGroupLine")]
        public List<ItemGroupLine> ItemGroupLines
        {
            get { return this.itemGroupLines; }
            set { this.itemGroupLines = value; }
        }

        private string isPrintItemsInGroup;
        [XmlElement(ElementName = "IsPrintItemsInGroup")]
        public string IsPrintItemsInGroup
        {
            get { return this.isPrintItemsInGroup; }
            set { this.isPrintItemsInGroup = value; }
        }

        /// <summary>
        /// BarCodeValue as text and BarCode as a FieldBarCode object map to separate elements, and
        /// each is written only when non-null.
        /// </summary>
        private FieldBarCode barCode;
        [XmlElement(ElementName = "BarCode")]
        public FieldBarCode BarCode
        {
            get { return this.barCode; }
            set { this.barCode = value; }
        }               
    }

    /// <summary>
    /// One entry of a group: a reference to an item, a unit of measure and a quantity.
    /// </summary>
    public class ItemGroupLine : ListEntity
    {
        /// <summary>
        /// The private field is itemRef while the public property is Item; XML sees the ItemRef
        /// element.
        /// </summary>
        private FieldRefEntity itemRef;
        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item
        {
            get { return this.itemRef; }
            set { this.itemRef = value; }
        }

        /// <summary>
        /// The property is bound to the UnitOfMeasure element, so renaming the property leaves the
        /// XML unchanged, while editing ElementName changes what is read and written.
        /// </summary>
        private string unitOfMeasureSet;
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasureSet
        {
            get { return this.unitOfMeasureSet; }
            set { this.unitOfMeasureSet = value; }
        }

        /// <summary>
        /// Quantity is text; a missing element leaves it null rather than zero.
        /// </summary>
        private string quantity;
        [XmlElement(ElementName = "Quantity")]
        public string Quantity
        {
            get { return this.quantity; }
            set { this.quantity = value; }
        }
    }
}
