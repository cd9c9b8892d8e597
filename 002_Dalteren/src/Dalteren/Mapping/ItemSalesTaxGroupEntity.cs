/*
 * Carries a sales tax group item as five string properties and reports
 * EntityType.ItemSalesTaxGroup through the base-class override. ItemSalesTax is a single string
 * rather than a collection, so this class holds one value there, and how that value is interpreted
 * is left to its readers.
 */
using Dalteren.PRIVERIO;
using System;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ItemSalesTaxGroupEntity : PRIVERIOEntity
    {
        public string ItemSalesTax
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// This property is named ItemDescription, whereas the sibling item classes use ItemDesc,
        /// so code that maps values by property name must handle it separately.
        /// </summary>
        public string ItemDescription
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string BarCodeValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string AssignEvenIfUsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string AllowOverride
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }


        // Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemSalesTaxGroupEntity()
        {
            // Nothing is initialised, so all five properties start as null.
            return;
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            return EntityType.ItemSalesTaxGroup;
        }


    }
}
