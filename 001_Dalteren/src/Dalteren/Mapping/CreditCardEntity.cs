/*
 * Holds imported credit card transaction data as plain serializable property bags. The charge and
 * credit classes share the purchase line base, create an empty custom fields object on
 * construction, copy themselves shallowly and report their own entity type. The card details class
 * stands alone and keeps card data together with the processor's result fields.
 */
using Dalteren.Mapping;
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class CreditCardChargeEntity : PurchaseLineEntity, ICloneable
    {
        public CreditCardChargeEntity()
        {
            // The constructor creates CustomFields so that a new instance never starts with it
            // null.
            this.CustomFields = new CustomFieldsEntity();
        }

        public string CreditCardAccount { get; set; }
        public string Payee { get; set; }
        public string PayeeAccountNumber { get; set; }
        /// <summary>
        /// Dates, amounts, currency and exchange rate are all kept as text, and nothing here parses
        /// or checks them.
        /// </summary>
        public string TxnDate { get; set; }
        public string TxnAmount { get; set; }
        public string Currency { get; set; }
        public string VendorTaxId { get; set; }
        public string ExchangeRate { get; set; }
        public string AmountInHomeCurrency { get; set; }
        public string Memo { get; set; }
        public string VendorAddressLine1 { get; set; }
        public string VendorAddressLine2 { get; set; }
        public string VendorAddressLine3 { get; set; }
        public string VendorAddressCity { get; set; }
        public string VendorAddressState { get; set; }
        public string VendorAddressCountry { get; set; }
        public string VendorAddressPostalCode { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone and the original share one
        /// CustomFields object, and a change to one's custom fields shows in the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Callers that hold only the base type can use this value to tell a charge from a credit.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.CreditCardCharge;
        }
    }

    [Serializable]
    public class CreditCardCreditEntity : PurchaseLineEntity, ICloneable
    {
        public CreditCardCreditEntity()
        {
            this.CustomFields = new CustomFieldsEntity();
        }

        public string CreditCardAccount { get; set; }
        public string Payee { get; set; }
        public string PayeeAccountNumber { get; set; }
        public string TxnDate { get; set; }
        public string TxnAmount { get; set; }
        public string Currency { get; set; }
        public string ExchangeRate { get; set; }
        public string AmountInHomeCurrency { get; set; }
        public string Memo { get; set; }
        public string VendorTaxId { get; set; }

        /// <summary>
        /// This is the same shallow copy as for a charge, so CustomFields is shared here too.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override EntityType GetEntityType()
        {
            return EntityType.CreditCardCredit;
        }
    }

    /// <summary>
    /// This class has no base type, no Clone and no entity type, and every property starts null.
    /// </summary>
    [Serializable]
    public class CreditCardEnity
    {
        public CreditCardEnity() { }

        public string CreditCardNumber { get; set; }
        public string ExpirationMonth { get; set; }
        public string ExpirationYear { get; set; }
        public string NameOnCard { get; set; }
        public string CreditCardAddress { get; set; }
        public string TransactionMode { get; set; }
        public string CreditCardPostalCode { get; set; }
        public string ResultCode { get; set; }
        public string ResultMessage { get; set; }
        public string CreditCardTransID { get; set; }
        public string MerchantAccountNumber { get; set; }
        public string AuthorizationCode { get; set; }
        public string PaymentStatus { get; set; }
        public string TxnAuthorizationTime { get; set; }
    }
}
