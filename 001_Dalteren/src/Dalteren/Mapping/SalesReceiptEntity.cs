/*
 * Holds one sales receipt as a flat set of string properties on top of the inherited line data. It
 * can make a shallow copy of itself with Clone and reports its kind through the entity-type
 * override. Every scalar value is kept as text, including dates, amounts, rates and yes/no flags,
 * and nothing in this class parses or checks it.
 */
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public class SalesReceiptEntity : SalesLineEntity, ICloneable
    {
        public SalesReceiptEntity()
        {
            // Creates the custom-field holder up front, so a new receipt has a CustomFields object
            // rather than null.
            CustomFields = new CustomFieldsEntity();
        }
      
        public String Customer { get; set; }
        public String CustomerAccountNumber { get; set; }
        public String TxnClass { get; set; }
        public String Template { get; set; }
        /// <summary>
        /// Dates are stored as unparsed strings, and this class enforces no format.
        /// </summary>
        public String TxnDate { get; set; }
        public String BillAddressLine1 { get; set; }
        public String BillAddressLine2 { get; set; }
        public String BillAddressLine3 { get; set; }
        public String BillAddressLine4 { get; set; }
        public String BillAddressLine5 { get; set; }
        public String BillAddressCity { get; set; }
        public String BillAddressState { get; set; }
        public String BillAddressCountry { get; set; }
        public String BillAddressPostalCode { get; set; }
        public String ShipAddressLine1 { get; set; }
        public String ShipAddressLine2 { get; set; }
        public String ShipAddressLine3 { get; set; }
        public String ShipAddressLine4 { get; set; }
        public String ShipAddressLine5 { get; set; }
        public String ShipAddressCity { get; set; }
        public String ShipAddressState { get; set; }
        public String ShipAddressCountry { get; set; }
        public String ShipAddressPostalCode { get; set; }
        /// <summary>
        /// Flags such as this are strings rather than bool, so any text can be stored.
        /// </summary>
        public String IsPending { get; set; }
        public String CheckNumber { get; set; }
        public String PaymentMethod { get; set; }
        public String DueDate { get; set; }
        public String SalesRep { get; set; }
        public String ShipDate { get; set; }
        public String ShipMethod { get; set; }
        public String FOB { get; set; }
        public String Subtotal { get; set; }
        public String ItemSalesTax { get; set; }
        public String Currency { get; set; }
        public String ExchangeRate { get; set; }
        public String AmountInHomeCurrency { get; set; }
        public String Memo { get; set; }
        public String CustomerMsg { get; set; }
        public String IsToBePrinted { get; set; }
        public String IsToBeEmailed { get; set; }
        public String CustomerSalesTaxCode { get; set; }
        public String DepositToAccount { get; set; }
        public String Other { get; set; }
        public String TotalTax { get; set; }
        public String TaxPercentage { get; set; }
        public String TotalAmount { get; set; }
        public String Email { get; set; }
        public String Phone { get; set; }
        public CreditCardEnity CreditCardEnity { get; set; }


        public object Clone()
        {
            // This is a shallow copy: each field value is copied as is. Object-valued members end
            // up referenced by both the original and the copy, so a change made through one shows
            // in the other.
            return this.MemberwiseClone();
        }

        public override EntityType GetEntityType()
        {
            // The copies made by Clone keep this runtime type, so they report SalesReceipt too.
            return EntityType.SalesReceipt;
        }
    }
}
