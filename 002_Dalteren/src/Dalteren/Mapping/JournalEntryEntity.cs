/*
 * Holds one journal entry as text, combining header values such as date, currency and exchange
 * rate with line values such as account, amount, debit and credit, plus a custom-fields object.
 * The constructor creates that object, Clone gives a shallow copy, and GetEntityType tags every
 * instance as JournalEntry for code that works on the base type.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class JournalEntryEntity : PRIVERIOEntity, ICloneable
    {
        public String TxnDate { get; set; }
        public String IsAdjustment { get; set; }
        public String IsHomeCurrencyAdjustment { get; set; }
        public String IsAmountsEnteredInHomeCurrency { get; set; }
        public String Currency { get; set; }
        public String ExchangeRate { get; set; }

        public String TxnLineID { get; set; }
        public String Account { get; set; }
        public String Amount { get; set; }
        public String Memo { get; set; }
        public String Entity { get; set; }
        public String Class { get; set; }
        public String BillableStatus { get; set; }
        public String TaxItem { get; set; }
        public String Debit { get; set; }
        public String Credit { get; set; }

        public CustomFieldsEntity CustomFields { get; set; }
        
        public object Clone()
        {
            // MemberwiseClone copies fields shallowly, so the copy shares the same CustomFields
            // instance as the original and a change made through one shows in the other.
            return MemberwiseClone();
        }

        public JournalEntryEntity()
        {
            // Creating it here means CustomFields is not null on a new instance.
            CustomFields = new CustomFieldsEntity();
        }

        #region PRIVERIOEntity Overrides

        /// <summary>
        /// Return the Entity Type of this class
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.JournalEntry;
        }
        #endregion
    }
}
