/*
 * Maps one sales order record onto properties through XmlSerializer attributes, in XML under the
 * SalesOrderRet element, and inherits shared transaction fields from TxnEntity. References,
 * addresses, linked records and line records are nested objects, while amounts, flags and dates
 * stay as the raw element text. A single match method tests whether the order belongs to a given
 * customer on a given day by parsing the caller's date string and comparing it with the stored
 * transaction date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO {
    /// <summary>
    /// When this type is the document root its element is SalesOrderRet rather than the class name;
    /// when nested, its name comes from the property that holds it.
    /// </summary>
    [XmlRoot(ElementName = "SalesOrderRet")]
    public class SalesOrder : TxnEntity {
        #region " Properties "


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
        [XmlElement(ElementName = "PONumber")]
        public string PONumber { get; set; }
        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms { get; set; }
        /// <summary>
        /// Dates, amounts and yes/no flags in this class are kept as unparsed strings, so callers
        /// must parse them before doing any arithmetic or comparison.
        /// </summary>
        [XmlElement(ElementName = "DueDate")]
        public string DueDate { get; set; }
        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep { get; set; }
        [XmlElement(ElementName = "FOB")]
        public string FOB { get; set; }
        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate { get; set; }
        [XmlElement(ElementName = "ShipMethodRef")]
        public FieldRefEntity ShipMethod { get; set; }
        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax { get; set; }
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }
        [XmlElement(ElementName = "TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency { get; set; }
        [XmlElement(ElementName = "IsManuallyClosed")]
        public string IsManuallyClosed { get; set; }
        [XmlElement(ElementName = "IsFullyInvoiced")]
        public string IsFullyInvoiced { get; set; }
        [XmlElement(ElementName = "IsFullyReceived")]
        public string IsFullyReceived { get; set; }
        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }
        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg { get; set; }
        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted { get; set; }
        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed { get; set; }
        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode { get; set; }
        /// <summary>
        /// XmlElement on a list means each repeated LinkedTxn element becomes one item, with no
        /// wrapping element around the group; the two line lists below work the same way.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns { get; set; }
        [XmlElement(ElementName = "SalesOrderLineRet")]
        public List<SalesLine> SalesLines { get; set; }
        [XmlElement(ElementName = "SalesOrderLineGroupRet")]
        public List<SalesGroupLine> SalesItemGroupLines { get; set; }
        [XmlElement(ElementName = "Other")]
        public string Other { get; set; }
        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax { get; set; }
        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPercentage { get; set; }
        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount { get; set; }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { get; set; }
        #endregion
        #region " Methods "

        /// <summary>
        /// This overload takes three strings, so it does not override object.Equals and plays no
        /// part in hashing or collection equality. It returns true only when the date parses and
        /// both the day and the customer match; a date that does not parse returns false without
        /// checking the customer.
        /// </summary>
        public bool Equals(string customer, string txnStrDate, string dateFormat) {

            DateTime txnDate;
            // The string must fit dateFormat exactly. A null provider means the current culture's
            // date symbols apply, and DateTimeStyles.None means no surrounding whitespace is
            // allowed. TxnDate is read with the invariant culture and only the date parts are
            // compared.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out txnDate)) {
                // IsOnDay runs first, so the name is read only for same-day orders, and Customer
                // must then be set or reading FullName throws. The name comparison is ordinal and
                // case-sensitive.
                if (IsOnDay(txnDate) && Customer.FullName == (customer)) {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
