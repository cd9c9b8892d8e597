/*
 * Reads a general item query response in which items of many kinds arrive mixed under one root,
 * and merges them into one list of the common Item type. The serializer fills twelve lists, one
 * per child element name, through the numbered properties and their backing fields. Reading
 * Entities first stamps every item with a subtype string naming the element it came from, then
 * joins the lists in a fixed order. Several element names share one class, so after merging the
 * stamped string is what tells the kinds apart. No call is needed before Entities, because each
 * read repeats the stamping and builds a fresh list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Only a document whose root is ItemQueryRs deserializes into this type; the per-kind
    /// responses use their own root names.
    /// </summary>
    [XmlRoot("ItemQueryRs")]
    public class ItemResponse : QueryResponse
    {

        /// <summary>
        /// Each numbered property collects every child with its element name directly under the
        /// root. The number fixes its place in the merged Entities order and has no meaning in the
        /// XML.
        /// </summary>
        [XmlElement(ElementName = "ItemServiceRet")]
        public List<ItemService> Entities1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemServices;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemServices = value;
            }
        }

        [XmlElement(ElementName = "ItemNonInventoryRet")]
        public List<ItemNonInventory> Entities2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemNonInventories;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemNonInventories = value;
            }
        }

        [XmlElement(ElementName = "ItemInventoryRet")]
        public List<ItemInventory> Entities3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemInventories;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemInventories = value;
            }
        }

        [XmlElement(ElementName = "ItemOtherChargeRet")]
        public List<ItemOtherCharge> Entities4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemOtherCharges;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemOtherCharges = value;
            }
        }

        /// <summary>
        /// ItemInventoryAssemblyRet children are read into the same class as ItemInventoryRet. Only
        /// the subtype string set later keeps them apart from the items in Entities3.
        /// </summary>
        [XmlElement(ElementName = "ItemInventoryAssemblyRet")]
        public List<ItemInventory> Entities5
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemInventoryAssemblies;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemInventoryAssemblies = value;
            }
        }

        [XmlElement(ElementName = "ItemFixedAssetRet")]
        public List<ItemNonInventory> Entities6
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemFixedAssets;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemFixedAssets = value;
            }
        }

        [XmlElement(ElementName = "ItemSubtotalRet")]
        public List<ItemInventory> Entities7
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemSubtotals;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemSubtotals = value;
            }
        }

        [XmlElement(ElementName = "ItemDiscountRet")]
        public List<ItemOtherCharge> Entities8
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemDiscounts;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemDiscounts = value;
            }
        }

        [XmlElement(ElementName = "ItemPaymentRet")]
        public List<ItemService> Entities9
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemPayments;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemPayments = value;
            }
        }

        [XmlElement(ElementName = "ItemSalesTaxRet")]
        public List<ItemNonInventory> Entities10
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemSalesTaxes;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemSalesTaxes = value;
            }
        }

        [XmlElement(ElementName = "ItemSalesTaxGroupRet")]
        public List<ItemInventory> Entities11
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemSalesTaxGroups;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemSalesTaxGroups = value;
            }
        }

        [XmlElement(ElementName = "ItemGroupRet")]
        public List<ItemInventory> Entities12
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.itemGroups;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.itemGroups = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemResponse()
        {
        }

        /// <summary>
        /// Computed on each read from the twelve lists, so it reflects whatever those lists hold at
        /// that moment.
        /// </summary>
        public List<Item> Entities
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Stamping must come first so that every item in the result already carries its
                // subtype. It changes the item objects themselves, so the stamp is also visible
                // through the numbered lists.
                AssignItemSubtype();
                // A new list is built on every read, so adding or removing entries here leaves the
                // response unchanged. The items inside are still the same objects that the
                // numbered lists hold.
                List<Item> Entities = new List<Item>();
                // A list can be null when no child of that name was present, and such lists are
                // skipped. For example, two ItemServiceRet children and one ItemGroupRet child
                // give three entries: the two services first, then the group last, from
                // Entities12.
                if (this.Entities1 != null) Entities.AddRange(this.Entities1);
                if (this.Entities2 != null) Entities.AddRange(this.Entities2);
                if (this.Entities3 != null) Entities.AddRange(this.Entities3);
                if (this.Entities4 != null) Entities.AddRange(this.Entities4);
                if (this.Entities5 != null) Entities.AddRange(this.Entities5);
                if (this.Entities6 != null) Entities.AddRange(this.Entities6);
                if (this.Entities7 != null) Entities.AddRange(this.Entities7);
                if (this.Entities8 != null) Entities.AddRange(this.Entities8);
                if (this.Entities9 != null) Entities.AddRange(this.Entities9);
                if (this.Entities10 != null) Entities.AddRange(this.Entities10);
                if (this.Entities11 != null) Entities.AddRange(this.Entities11);
                if (this.Entities12 != null) Entities.AddRange(this.Entities12);
                return Entities;
            }
        }

        /// <summary>
        /// Assigns the subtype by list, not by object type, so an item in Entities5 gets
        /// ItemInventoryAssembly even though its class matches Entities3. Any earlier ItemSubtype
        /// value is overwritten. Repeated runs change nothing further, because each item always
        /// gets the same string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignItemSubtype()
        {
            if (this.Entities1 != null) this.Entities1.ForEach(x => x.ItemSubtype = "ItemService");
            if (this.Entities2 != null) this.Entities2.ForEach(x => x.ItemSubtype = "ItemNonInventory");
            if (this.Entities3 != null) this.Entities3.ForEach(x => x.ItemSubtype = "ItemInventory");
            if (this.Entities4 != null) this.Entities4.ForEach(x => x.ItemSubtype = "ItemOtherCharge");
            if (this.Entities5 != null) this.Entities5.ForEach(x => x.ItemSubtype = "ItemInventoryAssembly");
            if (this.Entities6 != null) this.Entities6.ForEach(x => x.ItemSubtype = "ItemFixedAsset");
            if (this.Entities7 != null) this.Entities7.ForEach(x => x.ItemSubtype = "ItemSubtotal");
            if (this.Entities8 != null) this.Entities8.ForEach(x => x.ItemSubtype = "ItemDiscount");
            if (this.Entities9 != null) this.Entities9.ForEach(x => x.ItemSubtype = "ItemPayment");
            if (this.Entities10 != null) this.Entities10.ForEach(x => x.ItemSubtype = "ItemSalesTax");
            if (this.Entities11 != null) this.Entities11.ForEach(x => x.ItemSubtype = "ItemSalesTaxGroup");
            if (this.Entities12 != null) this.Entities12.ForEach(x => x.ItemSubtype = "ItemGroup");
        }

        #region Data Members

        /// <summary>
        /// These are the backing fields for the numbered properties. Each holds whatever the
        /// serializer or a caller last set, and the getters return it without copying.
        /// </summary>
        private List<ItemService> itemServices;

        private List<ItemNonInventory> itemNonInventories;

        private List<ItemInventory> itemInventories;

        private List<ItemOtherCharge> itemOtherCharges;

        private List<ItemInventory> itemInventoryAssemblies;

        private List<ItemNonInventory> itemFixedAssets;

        private List<ItemInventory> itemSubtotals;

        private List<ItemOtherCharge> itemDiscounts;

        private List<ItemService> itemPayments;

        private List<ItemNonInventory> itemSalesTaxes;

        private List<ItemInventory> itemSalesTaxGroups;

        private List<ItemInventory> itemGroups;

        #endregion
    }
}
