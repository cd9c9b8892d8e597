/*
 * Holds one purchase order as flat string properties added to what it inherits from
 * PurchaseLineEntity. The constructor gives every new order its own CustomFieldsEntity, Clone
 * returns a shallow copy, and GetEntityType overrides the base method to tag the object as a
 * purchase order.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// 采购订单
    /// </summary>
    [Serializable]
    public class PurchaseOrderEntity : PurchaseLineEntity, ICloneable
    {
        public PurchaseOrderEntity()
        {
            // The base constructor runs first, so this assignment replaces whatever it left in
            // CustomFields and gives each new order a separate instance.
            CustomFields = new CustomFieldsEntity();
        }

        #region Public Properties

        public string Vendor{ get; set; }
        public string VendorAccountNumber{ get; set; }
        public string TxnClass{ get; set; }
        public string InventorySite{ get; set; }
        public string ShipToEntity{ get; set; }
        public string Template{ get; set; }
        /// <summary>
        /// Dates, amounts, rates and yes/no flags are all stored as plain strings, so nothing here
        /// parses or validates them; for example, TotalAmount "12.50" stays text until a caller
        /// converts it.
        /// </summary>
        public string TxnDate{ get; set; }
        public string VendorAddressLine1{ get; set; }
        public string VendorAddressLine2{ get; set; }
        public string VendorAddressLine3{ get; set; }
        public string VendorAddressCity{ get; set; }
        public string VendorAddressState{ get; set; }
        public string VendorAddressCountry{ get; set; }
        public string VendorAddressPostalCode{ get; set; }
        public string ShipAddressLine1{ get; set; }
        public string ShipAddressLine2{ get; set; }
        public string ShipAddressLine3{ get; set; }
        public string ShipAddressCity{ get; set; }
        public string ShipAddressState{ get; set; }
        public string ShipAddressCountry{ get; set; }
        public string ShipAddressPostalCode{ get; set; }
        public string Terms{ get; set; }
        public string DueDate{ get; set; }
        public string ExpectedDate{ get; set; }
        public string ShipMethod{ get; set; }
        public string FOB{ get; set; }
        public string TotalAmount{ get; set; }
        public string Currency{ get; set; }
        public string ExchangeRate{ get; set; }
        public string AmountInHomeCurrency{ get; set; }
        public string IsManuallyClosed{ get; set; }
        public string IsFullyReceived{ get; set; }
        public string Memo{ get; set; }
        public string VendorMsg{ get; set; }
        public string IsToBePrinted{ get; set; }
        public string IsToBeEmailed{ get; set; }
        public string ManufacturePartNo{ get; set; }
        public string LinkedTxnBillNo{ get; set; }
        public string Email{ get; set; }
        public string Phone{ get; set; }
        public string TransactionOther1{ get; set; }
        public string TransactionOther2{ get; set; }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies fields one by one, so any reference-type field, including
            // CustomFields when its type is a class, is shared with the original, and edits made
            // through the clone show up in the original too.
            return this.MemberwiseClone();
        }

        #endregion

        public override EntityType GetEntityType()
        {
            // Code that holds this object as a base type can call this to learn it is a purchase
            // order without casting.
            return EntityType.PurchaseOrder;
        }
    }

    
}
