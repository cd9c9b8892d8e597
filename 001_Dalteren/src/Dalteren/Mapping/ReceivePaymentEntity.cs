/*
 * Holds one received payment as a mutable record: every money, account, date and identifier value
 * is a string, while custom fields and card details live in two nested objects. The constructor
 * creates those two nested objects and leaves every string property null. Clone copies the record
 * field by field, and GetEntityType overrides the base class's kind lookup with a fixed value.
 * Nothing here parses, checks or converts a value, so any text a caller assigns comes back
 * unchanged.
 */
namespace Dalteren.Mapping
{
    using Dalteren.PRIVERIO;
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// With a formatter that honours this attribute, serializing a payment also serializes the
    /// CustomFields and CreditCardEnity objects it holds, so those types must be serializable as
    /// well.
    /// </summary>
    [Serializable]
    public class ReceivePaymentEntity : PRIVERIOEntity, ICloneable
    {
        public ReceivePaymentEntity()
        {
            // Without these two assignments, reaching into CustomFields or CreditCardEnity on a
            // freshly built payment would throw a NullReferenceException.
            this.CustomFields = new CustomFieldsEntity();
            this.CreditCardEnity = new CreditCardEnity();
        }

        /// <summary>
        /// These attributes only stop the JIT from inlining or optimizing the method; they do not
        /// change what it returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public object Clone()
        {
            // The copy is shallow. Sharing strings is harmless because they are immutable, but the
            // clone and the original point to the same CustomFields and CreditCardEnity objects.
            // Editing a member of either nested object therefore shows through both, while
            // assigning a new object to one record's property affects only that record. Callers
            // get back an object and must cast it to ReceivePaymentEntity.
            return base.MemberwiseClone();
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public override EntityType GetEntityType()
        {
            // This fixed value is what callers use to tell this record apart from other PRIVERIOEntity
            // kinds. It stays the same on clones, because it comes from the type and is not stored
            // in a field.
            return EntityType.ReceivePayment;
        }

        /// <summary>
        /// Money values are kept as text, so "12.50" and "abc" are both accepted. Code that adds or
        /// compares amounts must parse them itself and handle null, empty or malformed text.
        /// </summary>
        public string Amount { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string AmountInHomeCurrency { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] set; }
        public string ARAccount { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string ChargeNumber { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string CheckNumber { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string Currency { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string Customer { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] set; }
        public string CustomerAccountNumber { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] set; }
        /// <summary>
        /// The setter accepts null, which undoes the default the constructor put in place.
        /// </summary>
        public CustomFieldsEntity CustomFields { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] set; }
        public string DepositToAccount { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string DiscountAccount { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string DiscountAmount { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] set; }
        public string DiscountClass { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] set; }
        /// <summary>
        /// The rate is stored but never applied here. AmountInHomeCurrency is not computed from
        /// Amount and ExchangeRate, so keeping the three consistent is up to whoever sets them.
        /// </summary>
        public string ExchangeRate { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] set; }
        public string InvoiceNumber { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] set; }
        public string JournalNumber { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string Memo { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string PaymentMethod { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string TotalAmount { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        /// <summary>
        /// No date format is enforced, so any string, including null, is kept as given.
        /// </summary>
        public string TxnDate { [CompilerGenerated, MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string TxnID { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        public string TxnType { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
        /// <summary>
        /// The property shares its name with its type. As with CustomFields, assigning null here
        /// removes the card object the constructor created.
        /// </summary>
        public CreditCardEnity CreditCardEnity { [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] get; [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization), CompilerGenerated] set; }
    }
}
