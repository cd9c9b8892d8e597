/*
 * Describes an item receipt as a purchase line extended with vendor, account, amount, currency and
 * contact text fields, and identifies itself as EntityType.ItemReceipt. Because it derives from
 * PurchaseLineEntity, the line-level members come from there, and the parameterless base
 * constructor runs before anything here. Clone gives callers a member-by-member copy they can
 * change, within the limits noted on that method. As in the other mapping classes, every value is
 * a string, so amounts and dates are carried as text without conversion.
 */
using Dalteren.PRIVERIO;
using System;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ItemReceiptEntity : PurchaseLineEntity, ICloneable
    {
        public string Vendor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string VendorAccountNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string VendorTaxId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// TxnDate is text, not a DateTime, so its format is whatever the producer wrote, and
        /// nothing here checks it.
        /// </summary>
        public string TxnDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string APAccount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string LiabilityAccount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// TotalAmount, ExchangeRate and AmountInHomeCurrency are independent strings; this class
        /// never derives one from the others, so keeping them consistent is up to whoever sets
        /// them.
        /// </summary>
        public string TotalAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string ExchangeRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string AmountInHomeCurrency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string Memo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string PurchaseOrder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string Email
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string Phone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// MemberwiseClone copies each field as-is; strings are immutable, so the copy's values can
        /// be reassigned independently, but any reference-typed members declared in
        /// PurchaseLineEntity would be shared with the original rather than duplicated. The result
        /// is typed object, so callers cast it back to ItemReceiptEntity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Clone() => MemberwiseClone();

        /// <summary>
        /// Returns the receipt tag, so code holding the base type can recognise this kind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType() => EntityType.ItemReceipt;

        /// <summary>
        /// The explicit base() call only restates the default; no field is set here, so every
        /// property declared in this class starts as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemReceiptEntity() : base()
        {
        }
    }
}
