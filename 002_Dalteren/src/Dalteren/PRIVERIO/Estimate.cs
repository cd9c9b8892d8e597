/*
 * Maps an EstimateRet XML record onto properties through XmlSerializer attributes, keeping
 * amounts, rates and flags as raw strings. Repeated LinkedTxn, EstimateLineRet and
 * EstimateLineGroupRet elements are collected into lists. It also offers a matching check that
 * parses a date string with a format the caller supplies, then compares that day and the
 * customer's full name against this record.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Lets XmlSerializer accept or emit EstimateRet as the document root instead of the class
    /// name.
    /// </summary>
    [XmlRoot("EstimateRet")]
    public class Estimate : TxnEntity
    {

        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { get; set; }

        [XmlElement(ElementName = "ARAccountRef")]
        public FieldRefEntity ARAccount { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "TemplateRef")]
        public FieldRefEntity Template { get; set; }

        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr { get; set; }

        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr { get; set; }

        [XmlElement(ElementName = "IsActive")]
        public string IsActive { get; set; }

        [XmlElement(ElementName = "PONumber")]
        public string PONumber { get; set; }

        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms { get; set; }

        [XmlElement(ElementName = "DueDate")]
        public string DueDate { get; set; }

        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep { get; set; }

        [XmlElement(ElementName = "FOB")]
        public string FOB { get; set; }

        [XmlElement(ElementName = "Subtotal")]
        public string Subtotal { get; set; }

        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax { get; set; }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        /// <summary>
        /// The property name differs from the element name, so changing the element string changes
        /// the XML contract while code keeps using AmountInHomeCurrency.
        /// </summary>
        [XmlElement(ElementName = "TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg { get; set; }

        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed { get; set; }

        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode { get; set; }

        /// <summary>
        /// Without XmlArray, each list is filled from sibling elements repeated directly under
        /// EstimateRet, not from a wrapping element.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns { get; set; }

        [XmlElement(ElementName = "EstimateLineRet")]
        public List<SalesLine> SalesLines { get; set; }

        [XmlElement(ElementName = "EstimateLineGroupRet")]
        public List<SalesGroupLine> SalesGroupLines { get; set; }

        [XmlElement(ElementName = "Other")]
        public string Other { get; set; }

        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax { get; set; }

        /// <summary>
        /// Read from SalesTaxPercentage, and the property name must be searched for under this
        /// spelling.
        /// </summary>
        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPersentage { get; set; }

        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount { get; set; }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { get; set; }

        /// <summary>
        /// A three-argument overload rather than an override of object.Equals, so collections and
        /// equality checks through object never call it.
        /// </summary>
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            DateTime txnDateTime;
            // With a null provider the current culture's date symbols apply, and
            // DateTimeStyles.None rejects leading or trailing whitespace. For example, with format
            // yyyy-MM-dd an input that also carries a time fails to parse.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out txnDateTime))
            {
                // TxnDate must fall on the parsed day, a time of day being ignored, and the customer
                // name comparison is ordinal and case-sensitive. Customer must be set, since its
                // FullName is read directly.
                if (IsOnDay(txnDateTime) && Customer.FullName == customer)
                    return true;
            }

            // Reached when the string does not parse or when the day or customer differs.
            return false;
        }
    }
}
