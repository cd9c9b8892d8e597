/*
 * Holds one invoice as flat string fields built on SalesLineEntity, for use as a mapping document.
 * Only Customer, InvoiceDate, ProductAmount and SalesRep pass their own names to OnPropertyChanged
 * when set; every other property is a plain auto-property that stores the value silently.
 * InvoiceDate keeps no field of its own and reads and writes InvoiceDate1. The constructor gives
 * each instance its own CustomFields object, and Clone copies the entity shallowly.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
namespace Dalteren.Mapping
{
    /// <summary>
    /// Store Intermediate Mapping document
    /// </summary>
    [Serializable]
    public class InvoiceEntity : SalesLineEntity, ICloneable
    {
        /// <summary>
        /// Customer
        /// </summary>
        private string customer;
        /// <summary>
        /// Setting Customer stores the value first and only then passes "Customer" to
        /// OnPropertyChanged, so anything reacting to that call reads the new value.
        /// </summary>
        public string Customer
        {
            get { return customer; }
            set {
                customer = value;
                OnPropertyChanged("Customer");
            }
        }
        /// <summary>
        /// InvoiceDate
        /// </summary>
        public string InvoiceDate
        {
            get { return InvoiceDate1; }
            // Writes go to InvoiceDate1, so InvoiceDate and InvoiceDate1 always hold the same
            // value; only a write through InvoiceDate passes "InvoiceDate" to OnPropertyChanged.
            set {
                InvoiceDate1 = value;
                OnPropertyChanged("InvoiceDate");
            }
        }
        /// <summary>
        /// ProductAmount
        /// </summary>
        private string productAmount;
        public string ProductAmount
        {
            get { return productAmount; }
            set {
                productAmount = value;
                OnPropertyChanged("ProductAmount");
            }
        }
        /// <summary>
        /// Unlike Customer and SalesRep, this auto-property calls nothing when set.
        /// </summary>
        public string CustomerAccountNumber { get; set; }
        private string salesRep;
        public string SalesRep
        {
            get { return salesRep; }
            set
            {
                salesRep = value;                
                OnPropertyChanged("SalesRep");
            }
        }
        /// <summary>
        /// InvoiceDate1 holds the value behind InvoiceDate; setting it directly changes InvoiceDate
        /// without any OnPropertyChanged call.
        /// </summary>
        public string InvoiceDate1 { get ; set ; }
        public string DueDate { get ; set ; }
        /// <summary>
        /// All values are kept as strings with no parsing or checks, so a date or amount stays
        /// exactly as it was assigned.
        /// </summary>
        public string ShipDate { get; set; }
        public string ShippingMethod { get; set; }
        public string CustomerSalesTax { get; set; }
        public string Memo { get; set; }
        public string Note { get; set; }
        public string ClassName { get; set; }
        public string ArName { get; set; }
        public string Template { get; set; }
        public string BillingAddressLine1 { get; set; }
        public string BillingAddressLine2 { get; set; }
        public string BillingAddressLine3 { get; set; }
        public string BillingAddressLine4 { get; set; }
        public string BillingAddressLine5 { get; set; }
        public string BillingAddressCity { get; set; }
        public string BillingAddressState { get; set; }
        public string BillingAddressPostalCode { get; set; }
        public string BillingAddressCountry { get; set; }
        public string BillingAddressNote { get; set; }
        public string ShippingAddressLine1 { get; set; }
        public string ShippingAddressLine2 { get; set; }
        public string ShippingAddressLine3 { get; set; }
        public string ShippingAddressLine4 { get; set; }
        public string ShippingAddressLine5 { get; set; }
        public string ShippingAddressCity { get; set; }
        public string ShippingAddressState { get; set; }
        public string ShippingAddressPostalCode { get; set; }
        public string ShippingAddressCountry { get; set; }
        public string ShippingAddressNote { get; set; }
        public string Status { get; set; }
        public string EnablePrinting { get; set; }
        public string EnableEmail { get; set; }
        public string Terms { get; set; }
        public string ExchangeRate { get; set; }
        public string ExternalId { get; set; }
        public string TotalTax { get; set; }
        public string TaxPersentage { get; set; }
        public string TotalAmount { get; set; }
        public string SalesOrder { get; set; }
        public string Currency { get; set; }
        public string LinkedTxnPaymentNo { get; set; }
        public string IsFinanceCharge { get; set; }
        public string PONumber { get; set; }
        public string FOB { get; set; }
        public string ItemSalesTax { get; set; }
        public string CustomerMsg { get; set; }
        public string Other { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// CustomFields, declared outside this class, is set here so a new invoice starts with an
        /// empty CustomFieldsEntity rather than an unassigned one.
        /// </summary>
        public InvoiceEntity() { CustomFields = new CustomFieldsEntity();}
        /// <summary>
        /// MemberwiseClone makes a shallow copy: the strings are immutable, but any object
        /// referenced from a field, including the CustomFields instance, is shared between the copy
        /// and the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #region SettaEntity Members
        /// <summary>
        /// Reports this entity as EntityType.Invoice, which separates it from other SalesLineEntity
        /// types.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.Invoice;
        }
        #endregion
    }
}
