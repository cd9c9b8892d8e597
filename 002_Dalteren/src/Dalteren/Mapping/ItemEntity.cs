namespace Dalteren.Mapping
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    using Dalteren.PRIVERIO;

    /// <summary>
    /// Item
    /// </summary>
    [Serializable]
    public class ItemEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Initializes a new instance with empty custom fields.
        /// </summary>
        public ItemEntity()
            : base()
        {
            // CustomFields starts non-null so callers can add custom values straight away. The
            // setter can still replace it with null, so code that reads it after an assignment
            // cannot count on an instance.
            this.CustomFields = new CustomFieldsEntity();
        }




        /// <summary>
        /// The Q b item type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBItemType;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string ItemType
        {
            // ItemType is a free string with no check against a fixed set of kinds. Whatever text
            // is assigned is kept as is, and null is allowed.
            get { return this.qBItemType; }
            set { this.qBItemType = value; }
        }

        /// <summary>
        /// The Q b item subtype.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBItemSubtype;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string ItemSubtype
        {
            // ItemSubtype is kept apart from ItemType and is not checked against it. The two can
            // disagree without any error raised here.
            get { return this.qBItemSubtype; }
            set { this.qBItemSubtype = value; }
        }

        /// <summary>
        /// The Q b full name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBFullName;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string FullName
        {
            // FullName is stored as given. Nothing here builds it from Parent and the item's own
            // name, or keeps it in step with them.
            get { return this.qBFullName; }
            set { this.qBFullName = value; }
        }

        /// <summary>
        /// The Q b is active.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBIsActive;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string IsActive
        {
            // IsActive is held as text, not as a bool, so "true", "True", "1" or an empty string
            // are all accepted. Any reader has to parse it and decide what null or empty means.
            get { return this.qBIsActive; }
            set { this.qBIsActive = value; }
        }

        /// <summary>
        /// The Q b parent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBParent;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string Parent
        {
            // Parent and Sublevel are separate strings that nothing here ties together. Setting
            // one never updates the other.
            get { return this.qBParent; }
            set { this.qBParent = value; }
        }

        /// <summary>
        /// The Q b sublevel.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBSublevel;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string Sublevel
        {
            // Sublevel is text, not a number, so its depth has to be parsed by whoever reads it.
            get { return this.qBSublevel; }
            set { this.qBSublevel = value; }
        }

        /// <summary>
        /// The Q b class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBClass;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string Class
        {
            get { return this.qBClass; }
            set { this.qBClass = value; }
        }

        /// <summary>
        /// The Q b unit of measure set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBUnitOfMeasureSet;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string UnitOfMeasureSet
        {
            // UnitOfMeasureSet is only a name or reference held as text. The set itself is not
            // resolved here.
            get { return this.qBUnitOfMeasureSet; }
            set { this.qBUnitOfMeasureSet = value; }
        }

        /// <summary>
        /// The Q b sales tax.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBSalesTax;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string SalesTax
        {
            // SalesTax and PurchaseTaxCode are separate fields, so a sales code and a purchase
            // code can differ for the same item.
            get { return this.qBSalesTax; }
            set { this.qBSalesTax = value; }
        }

        /// <summary>
        /// The Q b manufacturer part number.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBManufacturerPartNumber;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string ManufacturerPartNumber
        {
            get { return this.qBManufacturerPartNumber; }
            set { this.qBManufacturerPartNumber = value; }
        }

        /// <summary>
        /// The Q b income account.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBIncomeAccount;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string IncomeAccount
        {
            // IncomeAccount, COGSAccount, AssetAccount and ExpenseAccount are all plain strings.
            // No check is made that an account exists or fits this item type.
            get { return this.qBIncomeAccount; }
            set { this.qBIncomeAccount = value; }
        }

        /// <summary>
        /// The cogs account.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string cOGSAccount;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string COGSAccount
        {
            // COGSAccount's backing field is named cOGSAccount, without the qB prefix the other
            // fields use. The name has no effect on behaviour.
            get { return this.cOGSAccount; }
            set { this.cOGSAccount = value; }
        }

        /// <summary>
        /// The Q b pref vendor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBPrefVendor;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string PrefVendor
        {
            get { return this.qBPrefVendor; }
            set { this.qBPrefVendor = value; }
        }

        /// <summary>
        /// The Q b asset account.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBAssetAccount;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string AssetAccount
        {
            get { return this.qBAssetAccount; }
            set { this.qBAssetAccount = value; }
        }

        /// <summary>
        /// The Q b reorder point.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBReorderPoint;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string ReorderPoint
        {
            // ReorderPoint and Max are strings, so nothing here keeps ReorderPoint at or below
            // Max. For example, "50" and "10" are stored as given.
            get { return this.qBReorderPoint; }
            set { this.qBReorderPoint = value; }
        }

        /// <summary>
        /// The Q b max.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBMax;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string Max
        {
            get { return this.qBMax; }
            set { this.qBMax = value; }
        }

        /// <summary>
        /// The Q b quantity on hand.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBQuantityOnHand;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string QuantityOnHand
        {
            // QuantityOnHand, QuantityOnOrder and QuantityOnSalesOrder are kept as text. An empty
            // string, a negative value or an entry that is not a number passes through unchanged
            // until something parses it.
            get { return this.qBQuantityOnHand; }
            set { this.qBQuantityOnHand = value; }
        }

        /// <summary>
        /// The Q b average cost.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBAverageCost;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string AverageCost
        {
            // AverageCost, PurchaseCost, Price and TotalValue are text with no fixed culture or
            // scale. "1,50" and "1.50" may parse differently depending on the culture used by the
            // reader.
            get { return this.qBAverageCost; }
            set { this.qBAverageCost = value; }
        }

        /// <summary>
        /// The Q b quantity on order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBQuantityOnOrder;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string QuantityOnOrder
        {
            get { return this.qBQuantityOnOrder; }
            set { this.qBQuantityOnOrder = value; }
        }

        /// <summary>
        /// The Q b quantity on sales order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBQuantityOnSalesOrder;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string QuantityOnSalesOrder
        {
            get { return this.qBQuantityOnSalesOrder; }
            set { this.qBQuantityOnSalesOrder = value; }
        }

        /// <summary>
        /// The Q b price.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBPrice;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string Price
        {
            get { return this.qBPrice; }
            set { this.qBPrice = value; }
        }

        /// <summary>
        /// The Q b sales description.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBSalesDescription;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string SalesDescription
        {
            get { return this.qBSalesDescription; }
            set { this.qBSalesDescription = value; }
        }

        /// <summary>
        /// The Q b purchase description.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBPurchaseDescription;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string PurchaseDescription
        {
            get { return this.qBPurchaseDescription; }
            set { this.qBPurchaseDescription = value; }
        }

        /// <summary>
        /// The Q b purchase cost.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBPurchaseCost;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string PurchaseCost
        {
            get { return this.qBPurchaseCost; }
            set { this.qBPurchaseCost = value; }
        }

        /// <summary>
        /// The Q b purchase tax code.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBPurchaseTaxCode;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string PurchaseTaxCode
        {
            get { return this.qBPurchaseTaxCode; }
            set { this.qBPurchaseTaxCode = value; }
        }

        /// <summary>
        /// The Q b expense account.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBExpenseAccount;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string ExpenseAccount
        {
            get { return this.qBExpenseAccount; }
            set { this.qBExpenseAccount = value; }
        }

        /// <summary>
        /// The Q b bar code.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBBarCode;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string BarCode
        {
            // BarCode is kept alongside AssignEvenIfUsed and AllowOverride. All three are strings,
            // and no uniqueness of the barcode is enforced here.
            get { return this.qBBarCode; }
            set { this.qBBarCode = value; }
        }

        /// <summary>
        /// The Q b assign even if used.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBAssignEvenIfUsed;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string AssignEvenIfUsed
        {
            // AssignEvenIfUsed and AllowOverride are flags held as text, like IsActive. Readers
            // must parse them and choose a meaning for null.
            get { return this.qBAssignEvenIfUsed; }
            set { this.qBAssignEvenIfUsed = value; }
        }

        /// <summary>
        /// The Q b allow override.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBAllowOverride;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string AllowOverride
        {
            get { return this.qBAllowOverride; }
            set { this.qBAllowOverride = value; }
        }

        /// <summary>
        /// The Q b total value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBTotalValue;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string TotalValue
        {
            // TotalValue is not worked out from QuantityOnHand and AverageCost. With 10 on hand at
            // 2.50 it may still hold any string, not "25".
            get { return this.qBTotalValue; }
            set { this.qBTotalValue = value; }
        }

        /// <summary>
        /// The Q b inventory date.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string qBInventoryDate;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public string InventoryDate
        {
            // InventoryDate is stored as a string, so its format depends on whatever the writer
            // supplies. Nothing here parses or checks it.
            get { return this.qBInventoryDate; }
            set { this.qBInventoryDate = value; }
        }


        /// <summary>
        /// The custom fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CustomFieldsEntity customFields;

        /// <summary>
        /// Gets or sets 
        /// </summary>
        public CustomFieldsEntity CustomFields
        {
            // The setter accepts null or a shared instance. Two items given the same
            // CustomFieldsEntity would see each other's changes.
            get { return this.customFields; }
            set { this.customFields = value; }
        }

        /// <summary>
        /// Entity Type.
        /// </summary>
        public override EntityType GetEntityType()
        {
            // The entity reports itself as EntityType.Item, and that is the only place this record
            // gives its kind. Code that dispatches on GetEntityType rather than on the CLR type
            // depends on this value staying Item.
            return EntityType.Item;
        }
    }
}
