/*
 * Holds one bill payment as a flat set of string fields (payee, date, accounts, currency, amounts,
 * discount, address and vendor credit) and reports its entity kind through the PRIVERIOEntity base
 * type. Values are stored as plain text with no parsing or checks, so number and date formats are
 * whatever the caller puts in.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class BillPaymentEntity : PRIVERIOEntity
    {
        public string Payee { get; set; }
        public string PayeeAccountNumber { get; set; }
        public string TxnDate { get; set; }
        public string APAccount { get; set; }
        public string PaymentMethod { get; set; }
        /// <summary>
        /// TotalAmount, Amount and BalanceRemainingAmount are separate strings, and nothing in this
        /// class keeps them consistent with each other.
        /// </summary>
        public string TotalAmount { get; set; }
        public string CreditCardAccount { get; set; }
        public string BankAccount { get; set; }
        public string Currency { get; set; }
        public string ExchangeRate { get; set; }
        public string AmountInHomeCurrency { get; set; }
        public string Memo { get; set; }
        public string BillNumber { get; set; }
        public string Amount { get; set; }
        public string BalanceRemainingAmount { get; set; }
        public string IsToBePrinted { get; set; }
        public string DiscountAmount { get; set; }
        public string DiscountAccount { get; set; }
        public string DiscountClass { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string AddressCity { get; set; }
        public string AddressState { get; set; }
        public string AddressCountry { get; set; }
        public string AddressPostalCode { get; set; }
        public string BillTxnID { get; set; }
        public string VendorCreditNo { get; set; }
        public string VendorCreditAmount { get; set; }

        /// <summary>
        /// Returns a fixed value whatever the properties hold, so every instance reports
        /// BillPayment, even one whose fields are all null.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.BillPayment;
        }

        /// <summary>
        /// Returns a shallow copy. Every property declared here is an immutable string, so the
        /// copy's own values can change without affecting the original. Any reference-type fields
        /// inherited from PRIVERIOEntity stay shared between the two.
        /// </summary>
        public object Clone()
        {
            // The result is typed as object, so callers must cast it back to BillPaymentEntity.
            return MemberwiseClone();
        }
    }
}
