/*
 * Represents a sales tax item as text fields for class, description, rate, tax vendor, bar code
 * and two flags, and labels itself EntityType.ItemSalesTax for callers working through
 * PRIVERIOEntity. Unlike the payment item it has no nested custom-field object, and its
 * constructor sets nothing.
 */
using Dalteren.PRIVERIO;
using System;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ItemSalesTaxEntity : PRIVERIOEntity
    {
        public string Class
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string ItemDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// TaxRate is kept as a string with no percentage or decimal conversion, so a value such as
        /// "8.25" stays exactly as supplied.
        /// </summary>
        public string TaxRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string TaxVendor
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

        /// <summary>
        /// Both flags are strings with no allowed-value check, and they are null until assigned.
        /// </summary>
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
        public ItemSalesTaxEntity()
        {
            // The empty constructor leaves every property null, so readers must expect null for
            // any field the source did not supply.
            return;
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            // Because this class shares several property names with ItemPaymentEntity, this tag is
            // what tells the two apart through the base class.
            return EntityType.ItemSalesTax;
        }


    }
}
