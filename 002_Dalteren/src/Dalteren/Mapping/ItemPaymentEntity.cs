/*
 * Holds one payment item record as string properties plus a nested custom-field container, and
 * reports itself as EntityType.ItemPayment through the GetEntityType override on PRIVERIOEntity.
 * Code that holds the base type can call GetEntityType to tell this record from its sibling kinds
 * before casting. Every value, including the flag-like ones, is kept as text, so any parsing or
 * validation happens outside this class.
 */
using Dalteren.PRIVERIO;
using System;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    /// <summary>
    /// For serializers that honour this attribute, the CustomFields object is written along with
    /// the record, so its type must qualify as well.
    /// </summary>
    [Serializable]
    public class ItemPaymentEntity : PRIVERIOEntity
    {
        public string Class
        {
            // NoInlining keeps the JIT from inlining this accessor, so it stays a real call; the
            // same attribute is repeated on every accessor and method in this class.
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

        public string DepositToAccount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string PaymentMethod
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
        /// AssignEvenIfUsed, AllowOverride and IsActive are flags stored as strings; nothing here
        /// limits them to particular values, and they stay null until assigned.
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

        public string IsActive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }


        public CustomFieldsEntity CustomFields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        // Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemPaymentEntity()
        {
            // Creating the container up front means CustomFields is non-null on a new instance, so
            // callers can fill it without a null check; the public setter can still replace it
            // with null.
            CustomFields = new CustomFieldsEntity();
            return;
        }

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            // Distinguishes this record from the other item kinds that share the PRIVERIOEntity base.
            return EntityType.ItemPayment;
        }


    }
}
