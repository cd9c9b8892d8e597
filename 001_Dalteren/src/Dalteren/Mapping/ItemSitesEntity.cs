/*
 * Holds one item's inventory figures for a site as plain text properties and identifies itself as
 * EntityType.ItemSites through GetEntityType.
 */
using Dalteren.PRIVERIO;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ItemSitesEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Each property has a backing field, and its setter stores the value exactly as given,
        /// with no trimming, conversion or check, so null and empty strings are kept as they are.
        /// </summary>
        private string _InventorySiteLocation;
        
        public string InventorySiteLocation
        {
            get { return _InventorySiteLocation; }
            set { _InventorySiteLocation = value; }
        }

        private string _ItemInventoryAssembly;

        public string ItemInventoryAssembly
        {
            get { return _ItemInventoryAssembly; }
            set { _ItemInventoryAssembly = value; }
        }

        private string _ItemInventory;

        public string ItemInventory
        {
            get { return _ItemInventory; }
            set { _ItemInventory = value; }
        }

        /// <summary>
        /// The reorder level and quantities are strings, so a caller that compares or adds them
        /// must parse them first; for example, "5" and "10" order as text with "10" before "5".
        /// </summary>
        private string _ReorderLevel;

        public string ReorderLevel
        {
            get { return _ReorderLevel; }
            set { _ReorderLevel = value; }
        }

        private string _QuantityOnHand;

        public string QuantityOnHand
        {
            get { return _QuantityOnHand; }
            set { _QuantityOnHand = value; }
        }

        private string _QuantityOnPurchaseOrders;

        public string QuantityOnPurchaseOrders
        {
            get { return _QuantityOnPurchaseOrders; }
            set { _QuantityOnPurchaseOrders = value; }
        }

        private string _QuantityOnSalesOrders;

        public string QuantityOnSalesOrders
        {
            get { return _QuantityOnSalesOrders; }
            set { _QuantityOnSalesOrders = value; }
        }

        /// <summary>
        /// Returns a fixed tag for this type, so every instance reports ItemSites whatever its
        /// field values.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.ItemSites;
        }
    }
}
