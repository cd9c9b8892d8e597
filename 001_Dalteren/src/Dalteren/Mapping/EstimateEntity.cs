/*
 * Holds the header data of an estimate as text properties on top of the inherited sales-line
 * members, and gives itself its own custom-fields object when constructed. Copies are made with a
 * shallow member-wise clone, and the entity reports itself as the estimate kind so callers can
 * tell it apart from other sales-line entities.
 */
using Dalteren.PRIVERIO;
using System;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    [Serializable]
    public class EstimateEntity : SalesLineEntity, ICloneable
    {
        /// <summary>
        /// Every value, including dates, amounts, rates and flags such as IsActive, is kept as a
        /// string; nothing here parses or checks it.
        /// </summary>
        public string Customer { get; set; }
        public string CustomerAccountNumber { get; set; }
        public string ARAccount { get; set; }
        public string TxnClass { get; set; }
        public string Template { get; set; }
        public string TxnDate { get; set; }
        public string BillAddressLine1 { get; set; }
        public string BillAddressLine2 { get; set; }
        public string BillAddressLine3 { get; set; }
        public string BillAddressLine4 { get; set; }
        public string BillAddressLine5 { get; set; }
        public string BillAddressCity { get; set; }
        public string BillAddressState { get; set; }
        public string BillAddressCountry { get; set; }
        public string BillAddressPostalCode { get; set; }
        public string ShipAddressLine1 { get; set; }
        public string ShipAddressLine2 { get; set; }
        public string ShipAddressLine3 { get; set; }
        public string ShipAddressLine4 { get; set; }
        public string ShipAddressLine5 { get; set; }
        public string ShipAddressCity { get; set; }
        public string ShipAddressState { get; set; }
        public string ShipAddressCountry { get; set; }
        public string ShipAddressPostalCode { get; set; }
        public string IsActive { get; set; }
        public string PONumber { get; set; }
        public string Terms { get; set; }
        public string ShipDate { get; set; }
        public string DueDate { get; set; }
        public string SalesRep { get; set; }
        public string FOB { get; set; }
        public string Subtotal { get; set; }
        public string ItemSalesTax { get; set; }
        public string Currency { get; set; }
        public string ExchangeRate { get; set; }
        public string AmountInHomeCurrency { get; set; }
        public string Memo { get; set; }
        public string CustomerMsg { get; set; }
        public string IsToBeEmailed { get; set; }
        public string CustomerSalesTaxCode { get; set; }
        public string Other { get; set; }
        public string TotalTax { get; set; }
        public string TaxPersentage { get; set; }
        public string TotalAmount { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EstimateEntity()
        {
            // Sets CustomFields to a fresh object for each new instance rather than leaving it
            // unset.
            this.CustomFields = new CustomFieldsEntity();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Clone()
        {
            // MemberwiseClone copies field values only, so the clone and the original share the
            // same CustomFields object and any other reference held in fields; changing it through
            // one shows in the other.
            return MemberwiseClone();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            // Fixed tag for this type, returned the same for every instance and for clones.
            return EntityType.Estimate;
        }
    }
}
