/*
 * Holds one check transaction as flat string fields (bank account, payee, date, totals, currency,
 * exchange rate, memo, print flag and address parts), with no parsing or checking of their text.
 * It adds these to what it inherits from PurchaseLineEntity and reports itself as
 * EntityType.Check.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class CheckEntity : PurchaseLineEntity, ICloneable
    {
        public string BankAccount { get; set; }
        public string Payee { get; set; }
        public string PayeeAccountNumber { get; set; }
        public string TxnDate { get; set; }
        public string TxnTotalAmount { get; set; }
        public string Currency { get; set; }
        public string ExchangeRate { get; set; }
        public string AmountInHomeCurrency { get; set; }
        public string Memo { get; set; }
        public string IsToBePrinted { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string AddressBlockLine1 { get; set; }
        public string AddressBlockLine2 { get; set; }
        public string AddressBlockLine3 { get; set; }
        public string AddressCity { get; set; }
        public string AddressState { get; set; }
        public string AddressCountry { get; set; }
        public string AddressPostalCode { get; set; }

        /// <summary>
        /// Creates an empty CustomFields container up front, so a newly built check does not start
        /// with it unset.
        /// </summary>
        public CheckEntity()
        {
            CustomFields = new CustomFieldsEntity();
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: value fields and strings are copied, but every
        /// reference-typed member is shared with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override EntityType GetEntityType()
        {
            return EntityType.Check;
        }
    }
}
