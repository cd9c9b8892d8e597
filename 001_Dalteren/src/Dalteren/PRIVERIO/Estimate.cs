/*
 * Binds an EstimateRet element to properties through XmlSerializer, with references as
 * FieldRefEntity values, addresses as FieldAddr and the line items in lists; totals, flags and
 * dates all stay strings. Equals then matches a deserialized estimate against a customer full name
 * and a date string, using IsOnDay inherited from TxnEntity for the day check.
 */
namespace Dalteren.PRIVERIO
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Serialization;

    /// <summary>
    /// Deserializing a standalone estimate needs EstimateRet as the root element name. With any
    /// other root, XmlSerializer throws InvalidOperationException instead of returning an object.
    /// </summary>
    [XmlRoot("EstimateRet")]
    public class Estimate : TxnEntity
    {
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer {
            get;
            set;
        }

        [XmlElement(ElementName = "ARAccountRef")]
        public FieldRefEntity ARAccount {
            get;
            set;
        }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class {
            get;
            set;
        }

        [XmlElement(ElementName = "TemplateRef")]
        public FieldRefEntity Template {
            get;
            set;
        }

        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr {
            get;
            set;
        }

        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr {
            get;
            set;
        }

        [XmlElement(ElementName = "IsActive")]
        public string IsActive {
            get;
            set;
        }

        [XmlElement(ElementName = "PONumber")]
        public string PONumber {
            get;
            set;
        }

        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms {
            get;
            set;
        }

        [XmlElement(ElementName = "DueDate")]
        public string DueDate {
            get;
            set;
        }

        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep {
            get;
            set;
        }

        [XmlElement(ElementName = "FOB")]
        public string FOB {
            get;
            set;
        }

        /// <summary>
        /// Subtotal and the other totals and flags below are kept as text, so nothing is parsed or
        /// validated on read. Callers that convert them decide the culture and format.
        /// </summary>
        [XmlElement(ElementName = "Subtotal")]
        public string Subtotal {
            get;
            set;
        }

        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax {
            get;
            set;
        }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency {
            get;
            set;
        }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate {
            get;
            set;
        }

        /// <summary>
        /// The property name differs from its element, so renaming AmountInHomeCurrency leaves the
        /// XML unchanged. Editing ElementName breaks the binding to TotalAmountInHomeCurrency.
        /// </summary>
        [XmlElement(ElementName = "TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency {
            get;
            set;
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo {
            get;
            set;
        }

        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg {
            get;
            set;
        }

        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed {
            get;
            set;
        }

        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode {
            get;
            set;
        }

        /// <summary>
        /// XmlElement on a list means each LinkedTxn child is repeated directly under the root,
        /// with no wrapping element around the set.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns {
            get;
            set;
        }

        /// <summary>
        /// Plain lines and group lines land in two separate lists, so the order in which the two
        /// kinds were interleaved in the XML is not kept.
        /// </summary>
        [XmlElement(ElementName = "EstimateLineRet")]
        public List<SalesLine> SalesLines {
            get;
            set;
        }

        [XmlElement(ElementName = "EstimateLineGroupRet")]
        public List<SalesGroupLine> SalesGroupLines {
            get;
            set;
        }

        [XmlElement(ElementName = "Other")]
        public string Other {
            get;
            set;
        }

        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax {
            get;
            set;
        }

        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPersentage {
            get;
            set;
        }

        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount {
            get;
            set;
        }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded {
            get;
            set;
        }

        /// <summary>
        /// This overload takes three strings and does not override object.Equals, so hash-based
        /// collections and object equality checks ignore it. With DateTimeStyles.None, a date
        /// string with surrounding spaces does not match the format and the method returns false.
        /// </summary>
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            DateTime txnDate;
            // Null format provider means the current culture; TxnDate is read with the invariant
            // culture and only the date parts are compared, so a time of day is ignored. Parsing
            // runs first, so a bad date returns false before Customer is touched; a null Customer
            // then throws. The name comparison is ordinal and case-sensitive.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out txnDate) &&
                IsOnDay(txnDate) && Customer.FullName == customer)
            {
                return true;
            }
            return false;
        }
    }
}
