/*
 * Records an item's figures at one inventory site as string properties: the site, two item
 * references (assembly and inventory), the reorder level and three quantities. It reports
 * EntityType.ItemSites so code using the PRIVERIOEntity base can recognise it.
 */
using Dalteren.PRIVERIO;
using System;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ItemSitesEntity : PRIVERIOEntity
    {
        public string InventorySiteLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// ItemInventoryAssembly and ItemInventory are separate properties, and nothing here
        /// requires that either one or both be set.
        /// </summary>
        public string ItemInventoryAssembly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string ItemInventory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// ReorderLevel and the quantity fields are text, so a check such as QuantityOnHand against
        /// ReorderLevel needs parsing first; compared as strings, "10" sorts before "9".
        /// </summary>
        public string ReorderLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string QuantityOnHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string QuantityOnPurchaseOrders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string QuantityOnSalesOrders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        // Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemSitesEntity()
        {
            // The empty constructor leaves every property null.
            return;
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            // Returns the site tag that lets callers holding a PRIVERIOEntity pick out this type.
            return EntityType.ItemSites;
        }


    }
}
