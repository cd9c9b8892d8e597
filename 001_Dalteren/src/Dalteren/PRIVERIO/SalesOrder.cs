/*
 * Represents one sales order record read from or written to XML by XmlSerializer. Each property
 * wraps a private field and maps to one child element by name, and nested references, addresses,
 * linked transactions and line lists turn into their own types. Dates, amounts, rates and flags
 * are kept as the raw element text and are never parsed. Equals matches an order against a
 * customer full name and a date string parsed with a format the caller supplies, checking the date
 * through IsOnDay.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlRoot sets the root element name, so a standalone SalesOrder is written and read as
    /// SalesOrderRet rather than under its class name.
    /// </summary>
    [XmlRoot("SalesOrderRet")]
    public class SalesOrder : TxnEntity
    {
        /// <summary>
        /// Equals reads FullName from this reference. If it is null and the date check passes,
        /// Equals throws a NullReferenceException.
        /// </summary>
        private FieldRefEntity custField;
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer
        {
            get { return custField; }
            set { custField = value; }
        }
        private FieldRefEntity classField;
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get { return classField; }
            set { classField = value; }
        }
        private FieldRefEntity templateField;
        [XmlElement(ElementName = "TemplateRef")]
        public FieldRefEntity Template
        {
            get { return templateField; }
            set { templateField = value; }
        }
        private FieldAddr billAddrField;
        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr
        {
            get { return billAddrField; }
            set { billAddrField = value; }
        }
        private FieldAddr shipAddrField;
        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr
        {
            get { return shipAddrField; }
            set { shipAddrField = value; }
        }
        private string poNumberField;
        [XmlElement(ElementName = "PONumber")]
        public string PONumber
        {
            get { return poNumberField; }
            set { poNumberField = value; }
        }
        private FieldRefEntity termsField;
        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms
        {
            get { return termsField; }
            set { termsField = value; }
        }
        /// <summary>
        /// Kept as the element's text, so any date comparison or arithmetic needs the caller to
        /// parse it first.
        /// </summary>
        private string dueDateField;
        [XmlElement(ElementName = "DueDate")]
        public string DueDate
        {
            get { return dueDateField; }
            set { dueDateField = value; }
        }
        private FieldRefEntity salesRepRef;
        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep
        {
            get { return salesRepRef; }
            set { salesRepRef = value; }
        }
        /// <summary>
        /// Despite its generic name, this field holds only the FOB element's text.
        /// </summary>
        private string propertyField;
        [XmlElement(ElementName = "FOB")]
        public string FOB
        {
            get { return propertyField; }
            set { propertyField = value; }
        }
        private string shipDateField;
        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate
        {
            get { return shipDateField; }
            set { shipDateField = value; }
        }
        private FieldRefEntity shippingMethodField;
        [XmlElement(ElementName = "ShipMethodRef")]
        public FieldRefEntity ShipMethod
        {
            get { return shippingMethodField; }
            set { shippingMethodField = value; }
        }
        private FieldRefEntity itemSalesTaxRefField;
        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax
        {
            get { return itemSalesTaxRefField; }
            set { itemSalesTaxRefField = value; }
        }
        private FieldRefEntity currencyField;
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get { return currencyField; }
            set { currencyField = value; }
        }
        /// <summary>
        /// The exchange rate and the amounts below are strings, so arithmetic on them needs an
        /// explicit parse in a culture that matches the XML's number format.
        /// </summary>
        private string exchangeRateField;
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get { return exchangeRateField; }
            set { exchangeRateField = value; }
        }
        /// <summary>
        /// Backs AmountInHomeCurrency, which maps to the TotalAmountInHomeCurrency element.
        /// </summary>
        private string customerAmtField;
        [XmlElement(ElementName = "TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency
        {
            get { return customerAmtField; }
            set { customerAmtField = value; }
        }
        /// <summary>
        /// Flags like this one stay as element text rather than bool, so callers must compare the
        /// text themselves.
        /// </summary>
        private string isManuallyClosed;
        [XmlElement(ElementName = "IsManuallyClosed")]
        public string IsManuallyClosed
        {
            get { return isManuallyClosed; }
            set { isManuallyClosed = value; }
        }
        private string isFullyInvoiced;
        [XmlElement(ElementName = "IsFullyInvoiced")]
        public string IsFullyInvoiced
        {
            get { return isFullyInvoiced; }
            set { isFullyInvoiced = value; }
        }
        private string isFullyReceived;
        [XmlElement(ElementName = "IsFullyReceived")]
        public string IsFullyReceived
        {
            get { return isFullyReceived; }
            set { isFullyReceived = value; }
        }
        private string memoField;
        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return memoField; }
            set { memoField = value; }
        }
        private FieldRefEntity customerMsgRefField;
        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg
        {
            get { return customerMsgRefField; }
            set { customerMsgRefField = value; }
        }
        private string isToBePrinted;
        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted
        {
            get { return isToBePrinted; }
            set { isToBePrinted = value; }
        }
        private string isToBeEmailed;
        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed
        {
            get { return isToBeEmailed; }
            set { isToBeEmailed = value; }
        }
        private FieldRefEntity customerSalesTaxCodeRefField;
        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode
        {
            get { return customerSalesTaxCodeRefField; }
            set { customerSalesTaxCodeRefField= value; }
        }
        /// <summary>
        /// XmlElement on a list, with no wrapper element, means each repeated LinkedTxn element
        /// sits directly under the order and becomes one entry, in document order.
        /// </summary>
        private List<LinkedTxn> linkedTxnList;
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns
        {
            get { return linkedTxnList; }
            set { linkedTxnList = value; }
        }
        /// <summary>
        /// Each SalesOrderLineRet element becomes one SalesLine, in the order it appears.
        /// </summary>
        private List<SalesLine> itemLineList;
        [XmlElement(ElementName = "SalesOrderLineRet")]
        public List<SalesLine> SalesLines
        {
            get { return itemLineList; }
            set { itemLineList = value; }
        }
        /// <summary>
        /// Group lines go in a separate list. Each list keeps its own order, but how single and
        /// group lines were interleaved in the XML is not kept.
        /// </summary>
        private List<SalesGroupLine> itemGroupList;
        [XmlElement(ElementName = "SalesOrderLineGroupRet")]
        public List<SalesGroupLine> SalesItemGroupLines
        {
            get { return itemGroupList; }
            set { itemGroupList = value; }
        }
        private string other;
        [XmlElement(ElementName = "Other")]
        public string Other
        {
            get { return other; }
            set { other = value; }
        }
        /// <summary>
        /// Tax and total amounts are held as written and are not recomputed from the lines, so they
        /// can disagree with the line data.
        /// </summary>
        private string totalTax;
        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax
        {
            get { return totalTax; }
            set { totalTax = value; }
        }
        private string taxPercentage;
        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPercentage
        {
            get { return taxPercentage; }
            set { taxPercentage = value; }
        }
        private string totalAmount;
        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; }
        }
        private string isTaxIncluded;
        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded
        {
            get { return isTaxIncluded; }
            set { isTaxIncluded = value; }
        }
        /// <summary>
        /// This is an overload taking three strings, not an override of object.Equals. It has no
        /// effect on GetHashCode, dictionary lookups or default equality.
        /// </summary>
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            DateTime tryDate;
            // The parse uses the current culture, because the provider is null, and
            // DateTimeStyles.None, so leading or trailing whitespace or any mismatch with
            // dateFormat makes the result false. The conditions short-circuit, so IsOnDay runs
            // only after a successful parse, and Customer is read only after IsOnDay succeeds.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out tryDate)
                && IsOnDay(tryDate)
                && Customer.FullName == customer)
            {
                return true;
            }
            // A false result covers three cases: the date text failed to parse, the order is not
            // on that day, or the customer name differs.
            return false;
        }
    }
}
