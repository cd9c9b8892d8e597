/*
 * Maps a credit memo record to and from XML through XmlSerializer, with the root element
 * CreditMemoRet and each property bound to a named child element. Scalar values, amounts and flags
 * alike, are held as raw strings with no parsing. References, addresses, linked transactions and
 * line collections use their own serializable types. The one piece of logic, the three-argument
 * Equals, parses a date string, then combines the inherited IsOnDay check with a match on the
 * customer's full name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The root name lets XmlSerializer read a CreditMemoRet element straight into this type;
    /// members not declared here are inherited from TxnEntity.
    /// </summary>
    [XmlRootAttribute(ElementName = "CreditMemoRet")]
    public class CreditMemo : TxnEntity
    {
        #region Structure
        FieldRefEntity customer;
        FieldRefEntity cClass;
        FieldRefEntity aRAccount;
        FieldRefEntity template;

        FieldAddr billAddr;
        FieldAddr shipAddr;

        /// <summary>
        /// Flags such as this one, and the amounts and rates further down, keep the exact text from
        /// the XML; callers that need a bool or a number must convert it themselves.
        /// </summary>
        string isPending;
        string pONumber;
        FieldRefEntity terms;

        string dueDate;
        FieldRefEntity salesRep;
        string fob;
        string shipDate;
        FieldRefEntity shipMethod;
        FieldRefEntity itemSalesTax;

        FieldRefEntity currency;
        string exchangeRate;
        string amountInHomeCurrency;

        string memo;
        FieldRefEntity customerMsg;
        string isToBePrinted;
        string isToBeEmailed;
        FieldRefEntity customerSalesTaxCode;

        List<LinkedTxn> linkedTxns;
        List<SalesLine> salesLines;
        List<SalesGroupLine> salesItemGroupLines;

        string other;
        string totalTax;
        string taxPersentage;
        string totalAmount;
        string emailAddr;
        string isTaxIncluded;
        #endregion

        #region Properties
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer
        {
            get { return customer; }
            set { customer = value; }
        }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get { return cClass; }
            set { cClass = value; }
        }

        [XmlElement(ElementName = "ARAccountRef")]
        public FieldRefEntity ARAccount
        {
            get { return aRAccount; }
            set { aRAccount = value; }
        }

        [XmlElement(ElementName = "TemplateRef")]
        public FieldRefEntity Template
        {
            get { return template; }
            set { template = value; }
        }

        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr
        {
            get { return billAddr; }
            set { billAddr = value; }
        }

        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr
        {
            get { return shipAddr; }
            set { shipAddr = value; }
        }

        [XmlElement(ElementName = "IsPending")]
        public string IsPending
        {
            get { return isPending; }
            set { isPending = value; }
        }

        [XmlElement(ElementName = "PONumber")]
        public string PONumber
        {
            get { return pONumber; }
            set { pONumber = value; }
        }

        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms
        {
            get { return terms; }
            set { terms = value; }
        }

        [XmlElement(ElementName = "DueDate")]
        public string DueDate
        {
            get { return dueDate; }
            set { dueDate = value; }
        }

        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep
        {
            get { return salesRep; }
            set { salesRep = value; }
        }

        [XmlElement(ElementName = "FOB")]
        public string FOB
        {
            get { return fob; }
            set { fob = value; }
        }

        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate
        {
            get { return shipDate; }
            set { shipDate = value; }
        }

        [XmlElement(ElementName = "ShipMethodRef")]
        public FieldRefEntity ShipMethod
        {
            get { return shipMethod; }
            set { shipMethod = value; }
        }

        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax
        {
            get { return itemSalesTax; }
            set { itemSalesTax = value; }
        }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get { return currency; }
            set { currency = value; }
        }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get { return exchangeRate; }
            set { exchangeRate = value; }
        }

        [XmlElement(ElementName = "AmountInHomeCurrency")]
        public string AmountInHomeCurrency
        {
            get { return amountInHomeCurrency; }
            set { amountInHomeCurrency = value; }
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg
        {
            get { return customerMsg; }
            set { customerMsg = value; }
        }

        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted
        {
            get { return isToBePrinted; }
            set { isToBePrinted = value; }
        }

        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed
        {
            get { return isToBeEmailed; }
            set { isToBeEmailed = value; }
        }

        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode
        {
            get { return customerSalesTaxCode; }
            set { customerSalesTaxCode = value; }
        }

        /// <summary>
        /// Because the attribute is XmlElement rather than XmlArray, each item is written as a
        /// repeated LinkedTxn element directly under the root, with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns
        {
            get { return linkedTxns; }
            set { linkedTxns = value; }
        }

        /// <summary>
        /// Plain lines arrive as repeated CreditMemoLineRet elements and group lines as
        /// CreditMemoLineGroupRet elements, so the two kinds land in separate lists and their
        /// interleaved order in the XML is not kept.
        /// </summary>
        [XmlElement(ElementName = "CreditMemoLineRet")]
        public List<SalesLine> SalesLines
        {
            get { return salesLines; }
            set { salesLines = value; }
        }

        [XmlElement(ElementName = "CreditMemoLineGroupRet")]
        public List<SalesGroupLine> SalesItemGroupLines
        {
            get { return salesItemGroupLines; }
            set { salesItemGroupLines = value; }
        }

        [XmlElement(ElementName = "Other")]
        public string Other
        {
            get { return other; }
            set { other = value; }
        }

        /// <summary>
        /// TotalTax and TaxPersentage differ from their XML names SalesTaxTotal and
        /// SalesTaxPercentage; only the ElementName strings fix the XML format, so the properties
        /// can be renamed but those strings cannot.
        /// </summary>
        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax
        {
            get { return totalTax; }
            set { totalTax = value; }
        }

        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPersentage
        {
            get { return taxPersentage; }
            set { taxPersentage = value; }
        }

        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this value out of XML in both directions, so it stays null after
        /// deserialization until code sets it.
        /// </summary>
        [XmlIgnore]
        public string EmailAddr
        {
            set { emailAddr = value; }
            get { return emailAddr; }
        }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded
        {
            get { return isTaxIncluded; }
            set { isTaxIncluded = value; }
        }
        #endregion

        /// <summary>
        /// This is an overload, not an override of object.Equals. It returns true only when
        /// txnStrDate parses exactly under dateFormat, the inherited IsOnDay accepts that date, and
        /// Customer.FullName equals customer by ordinal, case-sensitive comparison. The checks run
        /// in that order, so text that fails to parse returns false before Customer is read; once
        /// the date matches, Customer must be non-null.
        /// </summary>
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            DateTime tDate;
            // A null provider makes TryParseExact use the current culture, and DateTimeStyles.None
            // allows no surrounding white space, so the text must match dateFormat exactly; a
            // mismatch yields false rather than an exception.
            if(DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out tDate))
                if(IsOnDay(tDate))
                    if(Customer.FullName == customer)
                        return true;

            return false;
        }
    }
}
