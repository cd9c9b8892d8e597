/*
 * Holds one sales order as plain string properties: customer, billing and shipping addresses,
 * terms, dates, currency, status flags and totals. It builds on the line data inherited from
 * SalesLineEntity. It is marked serializable, can produce a shallow copy of itself, and reports
 * its kind as SalesOrder through GetEntityType.
 */
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public class SalesOrderEntity : SalesLineEntity, ICloneable
    {
        public SalesOrderEntity()
        {
            // Gives each new order its own CustomFieldsEntity, so a freshly constructed instance
            // starts with a non-null CustomFields rather than one shared with other orders.
            this.CustomFields = new CustomFieldsEntity();
        }

        #region Fields

        public string Customer { get; set; }
        public string CustomerAccountNumber { get; set; }
        public string TxnClass { get; set; }
        public string Template { get; set; }
        /// <summary>
        /// Dates, amounts, rates and flags in this class are kept as text and are not parsed or
        /// checked here, so any string value is accepted.
        /// </summary>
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
        public string Terms { get; set; }
        public string PONumber { get; set; }
        public string DueDate { get; set; }
        public string SalesRep { get; set; }
        public string FOB { get; set; }
        public string ShipDate { get; set; }
        public string ShipMethod { get; set; }
        public string ItemSalesTax { get; set; }
        public string Currency { get; set; }
        public string ExchangeRate { get; set; }
        public string AmountInHomeCurrency { get; set; }
        public string IsManuallyClosed { get; set; }
        public string IsFullyInvoiced { get; set; }
        public string IsFullyReceived { get; set; }
        public string Memo { get; set; }
        public string CustomerMsg { get; set; }
        public string IsToBePrinted { get; set; }
        public string IsToBeEmailed { get; set; }
        public string CustomerSalesTaxCode { get; set; }
        public string Other { get; set; }
        public string TotalTax { get; set; }
        public string TaxPercentage { get; set; }
        public string TotalAmount { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        #endregion Fields

        #region Methods

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Strings are immutable, so the copy's string fields
        /// can be changed independently. Reference-type members, including any inherited from
        /// SalesLineEntity, are shared between the original and the copy.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion Methods

        /// <summary>
        /// Overrides the base tag, so callers holding a SalesLineEntity reference can tell that
        /// this object is a sales order.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.SalesOrder;
        }
    }
}
