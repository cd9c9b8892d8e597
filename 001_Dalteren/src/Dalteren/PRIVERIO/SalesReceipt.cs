/*
 * Maps a sales receipt XML element onto an object for XmlSerializer and tests whether the receipt
 * belongs to a given customer on a given day. Amounts, dates and flags keep the raw element text,
 * while references, addresses and line items sit in nested objects. The match test parses the
 * supplied date, hands the day comparison to the inherited IsOnDay, and then compares the customer
 * reference's full name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The root name applies only when this type is the document root; as a nested property, the
    /// property's own element name is used.
    /// </summary>
    [XmlRoot("SalesReceiptRet")]
    public class SalesReceipt : TxnEntity
    {
        #region Fields
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "TemplateRef")]
        public FieldRefEntity Template { get; set; }

        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr { get; set; }

        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr { get; set; }

        /// <summary>
        /// Flags are kept as the element text, so callers compare strings instead of reading a
        /// bool.
        /// </summary>
        [XmlElement(ElementName = "IsPending")]
        public string IsPending { get; set; }

        [XmlElement(ElementName = "CheckNumber")]
        public string CheckNumber { get; set; }

        [XmlElement(ElementName = "PaymentMethodRef")]
        public FieldRefEntity PaymentMethod { get; set; }

        [XmlElement(ElementName = "DueDate")]
        public string DueDate { get; set; }

        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep { get; set; }

        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate { get; set; }

        [XmlElement(ElementName = "ShipMethodRef")]
        public FieldRefEntity ShipMethod { get; set; }

        [XmlElement(ElementName = "FOB")]
        public string FOB { get; set; }

        /// <summary>
        /// Amounts stay unparsed text, so any arithmetic needs the caller to convert them; an
        /// absent element leaves the property null.
        /// </summary>
        [XmlElement(ElementName = "Subtotal")]
        public string Subtotal { get; set; }

        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax { get; set; }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        [XmlElement(ElementName = "TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg { get; set; }

        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted { get; set; }

        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed { get; set; }

        [XmlElement(ElementName = "Other")]
        public string Other { get; set; }

        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax { get; set; }

        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPercentage { get; set; }

        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount { get; set; }

        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode { get; set; }

        [XmlElement(ElementName = "DepositToAccountRef")]
        public FieldRefEntity DepositToAccount { get; set; }

        /// <summary>
        /// With XmlElement and no XmlArray, each SalesReceiptLineRet element directly under the
        /// receipt becomes one list item, with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "SalesReceiptLineRet")]
        public List<SalesLine> SalesLines { get; set; }

        /// <summary>
        /// Group lines go to a separate list, so how single lines and groups were interleaved in
        /// the XML is not kept.
        /// </summary>
        [XmlElement(ElementName = "SalesReceiptLineGroupRet")]
        public List<SalesGroupLine> SalesItemGroupLines { get; set; }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { get; set; }

        #endregion

        /// <summary>
        /// Overloads rather than overrides object.Equals. It is true only when the date text
        /// matches the format exactly, IsOnDay accepts the date, Customer is set and FullName
        /// equals customer case-sensitively. A single-digit month fails against "MM", and a null
        /// customer matches only a null FullName.
        /// </summary>
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            DateTime txnDate;
            // A null provider means the current culture supplies month names and separators, so
            // the same text and format can parse differently on another machine.
            // TxnDate is read with the invariant culture and only the date parts are compared, so
            // a time of day is ignored.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out txnDate)
                && IsOnDay(txnDate)
                && this.Customer != null
                && this.Customer.FullName == customer)
                return true;
            else
                return false;
        }
    }
}
