/*
 * Holds one sales order as a flat set of text fields, layered on top of the line-level data it
 * inherits. The constructor gives each instance its own custom-fields object. Clone makes shallow
 * copies, and GetEntityType reports which kind of record this is.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
   {


   [Serializable]
   public class SalesOrderEntity : SalesLineEntity, ICloneable
      {
      /// <summary>
      /// Runs the base constructor first, then assigns CustomFields, so a new order never starts
      /// with that property null.
      /// </summary>
      public SalesOrderEntity() : base()
         {
         this.CustomFields = new CustomFieldsEntity();
         }


      /// <summary>
      /// Every value is kept as text, including dates, amounts, rates and yes/no flags, so no
      /// parsing or range check happens when a value is set.
      /// </summary>
      public String Customer { get; set; }
      public String CustomerAccountNumber { get; set; }
      public String TxnClass { get; set; }
      public String Template { get; set; }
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
      public String Terms { get; set; }
      public String PONumber { get; set; }
      public String DueDate { get; set; }
      public String SalesRep { get; set; }
      public String FOB { get; set; }
      public String ShipDate { get; set; }
      public String ShipMethod { get; set; }
      public String ItemSalesTax { get; set; }
      public String Currency { get; set; }
      public String ExchangeRate { get; set; }
      public String AmountInHomeCurrency { get; set; }
      public String IsManuallyClosed { get; set; }
      public String IsFullyInvoiced { get; set; }
      public String IsFullyReceived { get; set; }
      public String Memo { get; set; }
      public String CustomerMsg { get; set; }
      public String IsToBePrinted { get; set; }
      public String IsToBeEmailed { get; set; }
      public String CustomerSalesTaxCode { get; set; }
      public String Other { get; set; }
      public String TotalTax { get; set; }
      public String TaxPercentage { get; set; }
      public String TotalAmount { get; set; }
      public String Email { get; set; }
      public String Phone { get; set; }


      /// <summary>
      /// MemberwiseClone makes a shallow copy. Strings are immutable, so sharing them is harmless,
      /// but the copy and the original share the same CustomFields object. Because the class lists
      /// ICloneable itself, this method is its ICloneable.Clone.
      /// </summary>
      public new object Clone()
         {
         return this.MemberwiseClone();
         }


      /// <summary>
      /// Lets code that only holds a base-type reference tell that this record is a sales order.
      /// </summary>
      public override EntityType GetEntityType()
         {
         return EntityType.SalesOrder;
         }
   }
}
