/*
 * Holds one sales receipt as a flat record of text fields for the customer, billing and shipping
 * addresses, payment, tax and totals, on top of whatever SalesLineEntity carries. Every property
 * only reads or writes its backing field, with no parsing, validation or conversion, so dates,
 * amounts and yes/no flags stay exactly as the caller supplied them. Clone makes a shallow copy,
 * and GetEntityType tags the object as a sales receipt so code holding the base type can tell it
 * apart.
 */
using System;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Runtime serialization of this type writes the private fields, including the card object,
    /// rather than going through the properties.
    /// </summary>
    [Serializable]
    public class SalesReceiptEntity : SalesLineEntity, ICloneable
    {
        /// <summary>
        /// Nothing here fills defaults, so on a receipt built with the constructor alone each of
        /// these properties returns null until it is set.
        /// </summary>
        private string Customer_, CustomerAccountNumber_, TxnClass_,Template_, TxnDate_;
        private string BillAddressLine1_, BillAddressLine2_, BillAddressLine3_, BillAddressLine4_, BillAddressLine5_, BillAddressCity_, BillAddressState_, BillAddressCountry_, BillAddressPostalCode_;
        /// <summary>
        /// The ship address mirrors the bill address field by field, but nothing copies one into
        /// the other, so each must be set on its own.
        /// </summary>
        private string ShipAddressLine1_, ShipAddressLine2_, ShipAddressLine3_, ShipAddressLine4_, ShipAddressLine5_, ShipAddressCity_, ShipAddressState_, ShipAddressCountry_, ShipAddressPostalCode_;
        /// <summary>
        /// Numbers, dates and flags are kept as strings. For example, TotalAmount set to "12.50"
        /// comes back as "12.50", and nothing here checks it against Subtotal or TotalTax.
        /// </summary>
        private string IsPending_, CheckNumber_, PaymentMethod_, DueDate_, SalesRep_, ShipDate_, ShipMethod_, FOB_, Subtotal_, ItemSalesTax_, Currency_, ExchangeRate_, AmountInHomeCurrency_, Memo_, CustomerMsg_, IsToBePrinted_, IsToBeEmailed_, CustomerSalesTaxCode_, DepositToAccount_, Other_, TotalTax_,TaxPercentage_,TotalAmount_,Email_, Phone_;
        /// <summary>
        /// Starts null and changes only through the CreditCardEnity property; a clone shares the
        /// same instance.
        /// </summary>
        private CreditCardEnity cardEntity;
        /// <summary>
        /// The constructor gives a new receipt an empty CustomFieldsEntity, so reading CustomFields
        /// returns an object rather than null. MemberwiseClone does not run this constructor, so
        /// clones reuse the original's CustomFields object.
        /// </summary>
        public SalesReceiptEntity()
        {
            CustomFields = new CustomFieldsEntity();
        }
        public string Customer { get { return Customer_; } set { Customer_ = value; } }
        public string CustomerAccountNumber { get { return CustomerAccountNumber_; } set { CustomerAccountNumber_ = value; } }
        public string TxnClass { get { return TxnClass_; } set { TxnClass_ = value; } }
        public string Template { get { return Template_; } set { Template_ = value; } }
        public string TxnDate { get { return TxnDate_; } set { TxnDate_ = value; } }
        public string BillAddressLine1 { get { return BillAddressLine1_; } set { BillAddressLine1_ = value; } }
        public string BillAddressLine2 { get { return BillAddressLine2_; } set { BillAddressLine2_ = value; } }
        public string BillAddressLine3 { get { return BillAddressLine3_; } set { BillAddressLine3_ = value; } }
        public string BillAddressLine4 { get { return BillAddressLine4_; } set { BillAddressLine4_ = value; } }
        public string BillAddressLine5 { get { return BillAddressLine5_; } set { BillAddressLine5_ = value; } }
        public string BillAddressCity { get { return BillAddressCity_; } set { BillAddressCity_ = value; } }
        public string BillAddressState { get { return BillAddressState_; } set { BillAddressState_ = value; } }
        public string BillAddressCountry { get { return BillAddressCountry_; } set { BillAddressCountry_ = value; } }
        public string BillAddressPostalCode { get { return BillAddressPostalCode_; } set { BillAddressPostalCode_ = value; } }
        public string ShipAddressLine1 { get { return ShipAddressLine1_; } set { ShipAddressLine1_ = value; } }
        public string ShipAddressLine2 { get { return ShipAddressLine2_; } set { ShipAddressLine2_ = value; } }
        public string ShipAddressLine3 { get { return ShipAddressLine3_; } set { ShipAddressLine3_ = value; } }
        public string ShipAddressLine4 { get { return ShipAddressLine4_; } set { ShipAddressLine4_ = value; } }
        public string ShipAddressLine5 { get { return ShipAddressLine5_; } set { ShipAddressLine5_ = value; } }
        public string ShipAddressCity { get { return ShipAddressCity_; } set { ShipAddressCity_ = value; } }
        public string ShipAddressState { get { return ShipAddressState_; } set { ShipAddressState_ = value; } }
        public string ShipAddressCountry { get { return ShipAddressCountry_; } set { ShipAddressCountry_ = value; } }
        public string ShipAddressPostalCode { get { return ShipAddressPostalCode_; } set { ShipAddressPostalCode_ = value; } }
        /// <summary>
        /// IsPending, IsToBePrinted and IsToBeEmailed are strings rather than bools, so any text,
        /// including an empty string, is accepted.
        /// </summary>
        public string IsPending { get { return IsPending_; } set { IsPending_ = value; } }
        public string CheckNumber { get { return CheckNumber_; } set { CheckNumber_ = value; } }
        public string PaymentMethod { get { return PaymentMethod_; } set { PaymentMethod_ = value; } }
        public string DueDate { get { return DueDate_; } set { DueDate_ = value; } }
        public string SalesRep { get { return SalesRep_; } set { SalesRep_ = value; } }
        public string ShipDate { get { return ShipDate_; } set { ShipDate_ = value; } }
        public string ShipMethod { get { return ShipMethod_; } set { ShipMethod_ = value; } }
        public string FOB { get { return FOB_; } set { FOB_ = value; } }
        public string Subtotal { get { return Subtotal_; } set { Subtotal_ = value; } }
        public string ItemSalesTax { get { return ItemSalesTax_; } set { ItemSalesTax_ = value; } }
        public string Currency { get { return Currency_; } set { Currency_ = value; } }
        public string ExchangeRate { get { return ExchangeRate_; } set { ExchangeRate_ = value; } }
        public string AmountInHomeCurrency { get { return AmountInHomeCurrency_; } set { AmountInHomeCurrency_ = value; } }
        public string Memo { get { return Memo_; } set { Memo_ = value; } }
        public string CustomerMsg { get { return CustomerMsg_; } set { CustomerMsg_ = value; } }
        public string IsToBePrinted { get { return IsToBePrinted_; } set { IsToBePrinted_ = value; } }
        public string IsToBeEmailed { get { return IsToBeEmailed_; } set { IsToBeEmailed_ = value; } }
        public string CustomerSalesTaxCode { get { return CustomerSalesTaxCode_; } set { CustomerSalesTaxCode_ = value; } }
        public string DepositToAccount { get { return DepositToAccount_; } set { DepositToAccount_ = value; } }
        public string Other { get { return Other_; } set { Other_ = value; } }
        public string TotalTax { get { return TotalTax_; } set { TotalTax_ = value; } }
        /// <summary>
        /// TaxPercentage is stored separately from TotalTax, so changing one leaves the other as it
        /// was.
        /// </summary>
        public string TaxPercentage { get { return TaxPercentage_; } set { TaxPercentage_ = value; } }
        public string TotalAmount { get { return TotalAmount_; } set { TotalAmount_ = value; } }
        public string Email { get { return Email_; } set { Email_ = value; } }
        public string Phone { get { return Phone_; } set { Phone_ = value; } }
        /// <summary>
        /// Setting this to null is allowed and clears the stored card reference.
        /// </summary>
        public CreditCardEnity CreditCardEnity { get { return cardEntity;} set { cardEntity = value; } }
        /// <summary>
        /// MemberwiseClone copies each field's value. Strings are immutable, so they act as
        /// separate copies. CustomFields, the card object and any reference fields from the base
        /// class point to the same objects in both receipts, so changing them through the clone
        /// also changes the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        /// <summary>
        /// Overrides the base class's type tag, which lets callers holding the base type know they
        /// have a sales receipt.
        /// </summary>
        public override PRIVERIO.EntityType GetEntityType()
        {
            return PRIVERIO.EntityType.SalesReceipt;
        }
    }
}
