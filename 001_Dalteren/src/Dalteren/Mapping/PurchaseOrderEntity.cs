/*
 * Holds one purchase order's header data (vendor, shipping addresses, terms, dates, totals,
 * currency and flags) on top of the line-level data it inherits from PurchaseLineEntity. It
 * reports its kind as a purchase order through GetEntityType, and it can produce a shallow copy of
 * itself.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class PurchaseOrderEntity : PurchaseLineEntity, ICloneable
    {
        /// <summary>
        /// Gives each new order its own empty inherited CustomFields container, so separately
        /// constructed orders never share custom-field data.
        /// </summary>
        public PurchaseOrderEntity()
        {
           CustomFields = new CustomFieldsEntity();
        }
        
        /// <summary>
        /// Every header value, including dates, amounts, rates and yes/no flags, is kept as a raw
        /// string, so this class does no parsing or format checking.
        /// </summary>
        public string Vendor { get; set; }
        public string VendorAccountNumber { get; set; }
        public string TxnClass { get; set; }
        public string InventorySite { get; set; }
        public string ShipToEntity { get; set; }
        public string Template { get; set; }
        public string TxnDate { get; set; }
        public string VendorAddressLine1 { get; set; }
        public string VendorAddressLine2 { get; set; }
        public string VendorAddressLine3 { get; set; }
        public string VendorAddressCity { get; set; }
        public string VendorAddressState { get; set; }
        public string VendorAddressCountry { get; set; }
        public string VendorAddressPostalCode { get; set; }
        public string ShipAddressLine1 { get; set; }
        public string ShipAddressLine2 { get; set; }
        public string ShipAddressLine3 { get; set; }
        public string ShipAddressCity { get; set; }
        public string ShipAddressState { get; set; }
        public string ShipAddressCountry { get; set; }
        public string ShipAddressPostalCode { get; set; }
        public string Terms { get; set; }
        public string DueDate { get; set; }
        public string ExpectedDate { get; set; }
        public string ShipMethod { get; set; }
        public string FOB { get; set; }
        public string TotalAmount { get; set; }
        public string Currency { get; set; }
        public string ExchangeRate { get; set; }
        public string AmountInHomeCurrency { get; set; }
        public string IsManuallyClosed { get; set; }
        public string IsFullyReceived { get; set; }
        public string Memo { get; set; }
        public string VendorMsg { get; set; }
        public string IsToBePrinted { get; set; }
        public string IsToBeEmailed { get; set; }
        public string ManufacturePartNo { get; set; }
        public string LinkedTxnBillNo { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string TransactionOther1 { get; set; }
        public string TransactionOther2 { get; set; }

        /// <summary>
        /// Because of `new`, this hides any inherited Clone instead of overriding it, so a call
        /// made through a base-typed reference may not reach it. MemberwiseClone is shallow: the
        /// copy and the original share the same CustomFields object.
        /// </summary>
        public new object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Tags instances as EntityType.PurchaseOrder.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.PurchaseOrder;
        }

    }
}
