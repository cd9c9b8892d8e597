/*
 * Plain string constants. Because they are const, their values are compiled into each calling
 * assembly.
 */
namespace ImportService.Builder
{
    /// <summary>
    /// Item kinds as FieldItem.ItemType holds them (see FieldItemBuilder.GetItemType).
    /// </summary>
    public static class ItemTypeHelper
    {
        public const string INVENTORY_ITEM = "Inventory";
        /// <summary>
        /// This value keeps an "Item" prefix, unlike "Inventory" above, and the two strings never
        /// match each other.
        /// </summary>
        public const string INVENTORY_ASSEMBLY = "ItemInventoryAssembly";
        public const string OTHERCHARGE = "OtherCharge";
        public const string GROUP = "Group";
        public const string SUBTOTAL = "Subtotal";
        public const string DISCOUNT = "Discount";
        public const string RETPAYMENTCHARGE = "ReimbursementCharge";
    }
}
