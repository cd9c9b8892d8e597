/*
 * Holds one inventory assembly item record as a flat set of text properties plus a
 * CustomFieldsEntity, derived from PRIVERIOEntity so it can be handled alongside other entity
 * kinds. Every value except the custom fields is a string, so no parsing or validation happens
 * here. The constructor creates the custom fields container up front, and GetEntityType reports
 * the kind.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ItemAssemblyEntity : PRIVERIOEntity
    {
        #region Members

        public string Class { get; set; }

        public string FullName { get; set; }

        public string ManufacturerPartNumber { get; set; }

        public string UnitOfMeasureSet { get; set; }

        public string SalesTax { get; set; }

        public string IncomeAccount { get; set; }

        public string COGSAccount { get; set; }

        public string PrefVendor { get; set; }

        public string AssetAccount { get; set; }

        public string BuildPoint { get; set; }

        public string Max { get; set; }

        /// <summary>
        /// Quantities, costs and prices are kept as raw text; callers must convert them to numbers,
        /// and a malformed value is only noticed at that point.
        /// </summary>
        public string QuantityOnHand { get; set; }

        public string AverageCost { get; set; }

        public string QuantityOnOrder { get; set; }

        public string QuantityOnSalesOrder { get; set; }

        public string InventoryItem { get; set; }

        public string Quantity { get; set; }

        public string SalesPrice { get; set; }

        public string SalesDescription { get; set; }

        public string PurchaseDescription { get; set; }

        public string PurchaseCost { get; set; }

        public string TotalValue { get; set; }

        /// <summary>
        /// The date is also plain text, so this class does no date parsing or format checking.
        /// </summary>
        public string InventoryDate { get; set; }

        public string Parent { get; set; }

        public string BarCode { get; set; }

        /// <summary>
        /// These two flags are stored as text, not bool, so any string value is accepted unchanged.
        /// </summary>
        public string AssignEvenIfUsed { get; set; }

        public string AllowOverride { get; set; }

        public string IsActive { get; set; }

        public CustomFieldsEntity CustomFields { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reports the record's kind as ItemInventoryAssembly, which lets code holding a PRIVERIOEntity
        /// tell this record apart from other item kinds.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.ItemInventoryAssembly;
        }

        #endregion

        #region Constructor(s)

        public ItemAssemblyEntity()
            : base()
        {
            // The container is created here so a fresh entity can take custom values without a
            // null check, unless a caller later assigns null.
            CustomFields = new CustomFieldsEntity();
        }

        #endregion
    }
}
