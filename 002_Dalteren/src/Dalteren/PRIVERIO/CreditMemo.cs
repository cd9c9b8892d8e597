/*
 * Maps a credit-memo record to and from XML through XmlSerializer. Each public property is tied to
 * one element name, and the serializer reads and writes the private backing fields through the
 * property accessors. Scalar values stay as the raw element text in strings. References and
 * addresses become FieldRefEntity and FieldAddr objects, and repeated line and link elements
 * become lists. EmailAddr is the only property kept out of the XML. Equals(customer, date, format)
 * tests a memo against a date string and a customer name.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// When XmlSerializer handles this type directly, the document root must be named
    /// CreditMemoRet. A root with any other name fails to deserialize, and serializing writes this
    /// name.
    /// </summary>
    [XmlRootAttribute("CreditMemoRet")]
    public class CreditMemo : TxnEntity
    {
        /// <summary>
        /// Equals reads FullName from this reference, so the customer match depends on a
        /// CustomerRef element having been deserialized into it.
        /// </summary>
        private Dalteren.PRIVERIO.FieldRefEntity customerField;
        private Dalteren.PRIVERIO.FieldRefEntity classField;
        
        private Dalteren.PRIVERIO.FieldRefEntity aRAccountField;
        
        private Dalteren.PRIVERIO.FieldRefEntity templateField;
        
        private Dalteren.PRIVERIO.FieldAddr billAddrField;
        
        private Dalteren.PRIVERIO.FieldAddr shipAddrField;
        
        /// <summary>
        /// Flags such as IsPending, IsToBePrinted, IsToBeEmailed and IsTaxIncluded hold the element
        /// text rather than a bool. Reading therefore never rejects or normalises a value, and any
        /// truth test is a text comparison left to the caller.
        /// </summary>
        private string isPendingField;
        
        private string pONumberField;
        
        private Dalteren.PRIVERIO.FieldRefEntity termsField;
        
        /// <summary>
        /// DueDate and ShipDate stay as raw text, and nothing in this class parses them; the
        /// TxnDate comparison in Equals uses its own parsed argument instead.
        /// </summary>
        private string dueDateField;
        
        private Dalteren.PRIVERIO.FieldRefEntity salesRepField;
        
        private string fOBField;
        
        private string shipDateField;
        
        private Dalteren.PRIVERIO.FieldRefEntity shipMethodField;
        
        private Dalteren.PRIVERIO.FieldRefEntity itemSalesTaxField;
        
        private Dalteren.PRIVERIO.FieldRefEntity currencyField;
        
        /// <summary>
        /// The exchange rate and the monetary totals are not parsed into numbers. A caller
        /// converting them must choose a culture, since a culture with a comma decimal separator
        /// misreads a dot-separated value.
        /// </summary>
        private string exchangeRateField;
        
        private string amountInHomeCurrencyField;
        
        private string memoField;
        
        private Dalteren.PRIVERIO.FieldRefEntity customerMsgField;
        
        private string isToBePrintedField;
        
        private string isToBeEmailedField;
        
        private Dalteren.PRIVERIO.FieldRefEntity customerSalesTaxCodeField;
        
        /// <summary>
        /// Because XmlElement is placed on List properties, each list is filled from repeated
        /// elements directly under the root, one item per element, with no wrapping element.
        /// </summary>
        private List<LinkedTxn> linkedTxnField;
        
        private List<SalesLine> salesLineField;
        
        private List<SalesGroupLine> salesGroupLineField;
        
        private string otherField;
        
        private string salesTaxTotalField;
        
        private string salesTaxPercentageField;
        
        private string totalAmountField;

        private string emailAddr;





        /// <summary>
        /// On writing, a null reference property produces no CustomerRef element rather than an
        /// empty one. The same default applies to every reference, address and string property in
        /// this class.
        /// </summary>
        [XmlElement(ElementName = "CustomerRef")]
        public Dalteren.PRIVERIO.FieldRefEntity Customer
        {
            get
            {
                return this.customerField;
            }
            set
            {
                this.customerField = value;
            }
        }

        [XmlElement(ElementName = "ClassRef")]
        public Dalteren.PRIVERIO.FieldRefEntity Class
        {
            get
            {
                return this.classField;
            }
            set
            {
                this.classField = value;
            }
        }

      

        [XmlElement(ElementName = "ARAccountRef")]
        public Dalteren.PRIVERIO.FieldRefEntity ARAccount
        {
            get
            {
                return this.aRAccountField;
            }
            set
            {
                this.aRAccountField = value;
            }
        }

        [XmlElement(ElementName = "TemplateRef")]
        public Dalteren.PRIVERIO.FieldRefEntity Template
        {
            get
            {
                return this.templateField;
            }
            set
            {
                this.templateField = value;
            }
        }

        /// <summary>
        /// The property names here differ from the element names (BillAddr and BillAddress). The
        /// ElementName string decides the XML mapping, so renaming the property leaves the XML
        /// unchanged, but editing the string stops existing documents from reading into it.
        /// </summary>
        [XmlElement(ElementName = "BillAddress")]
        public Dalteren.PRIVERIO.FieldAddr BillAddr
        {
            get
            {
                return this.billAddrField;
            }
            set
            {
                this.billAddrField = value;
            }
        }

        [XmlElement(ElementName = "ShipAddress")]
        public Dalteren.PRIVERIO.FieldAddr ShipAddr
        {
            get
            {
                return this.shipAddrField;
            }
            set
            {
                this.shipAddrField = value;
            }
        }

        [XmlElement(ElementName = "IsPending")]
        public string IsPending
        {
            get
            {
                return this.isPendingField;
            }
            set
            {
                this.isPendingField = value;
            }
        }

        [XmlElement(ElementName = "PONumber")]
        public string PONumber
        {
            get
            {
                return this.pONumberField;
            }
            set
            {
                this.pONumberField = value;
            }
        }

        [XmlElement(ElementName = "TermsRef")]
        public Dalteren.PRIVERIO.FieldRefEntity Terms
        {
            get
            {
                return this.termsField;
            }
            set
            {
                this.termsField = value;
            }
        }

        [XmlElement(ElementName = "DueDate")]
        public string DueDate
        {
            get
            {
                return this.dueDateField;
            }
            set
            {
                this.dueDateField = value;
            }
        }

        [XmlElement(ElementName = "SalesRepRef")]
        public Dalteren.PRIVERIO.FieldRefEntity SalesRep
        {
            get
            {
                return this.salesRepField;
            }
            set
            {
                this.salesRepField = value;
            }
        }

        [XmlElement(ElementName = "FOB")]
        public string FOB
        {
            get
            {
                return this.fOBField;
            }
            set
            {
                this.fOBField = value;
            }
        }

        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate
        {
            get
            {
                return this.shipDateField;
            }
            set
            {
                this.shipDateField = value;
            }
        }

        [XmlElement(ElementName = "ShipMethodRef")]
        public Dalteren.PRIVERIO.FieldRefEntity ShipMethod
        {
            get
            {
                return this.shipMethodField;
            }
            set
            {
                this.shipMethodField = value;
            }
        }

        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public Dalteren.PRIVERIO.FieldRefEntity ItemSalesTax
        {
            get
            {
                return this.itemSalesTaxField;
            }
            set
            {
                this.itemSalesTaxField = value;
            }
        }

        [XmlElement(ElementName = "CurrencyRef")]
        public Dalteren.PRIVERIO.FieldRefEntity Currency
        {
            get
            {
                return this.currencyField;
            }
            set
            {
                this.currencyField = value;
            }
        }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get
            {
                return this.exchangeRateField;
            }
            set
            {
                this.exchangeRateField = value;
            }
        }

        [XmlElement(ElementName = "AmountInHomeCurrency")]
        public string AmountInHomeCurrency
        {
            get
            {
                return this.amountInHomeCurrencyField;
            }
            set
            {
                this.amountInHomeCurrencyField = value;
            }
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get
            {
                return this.memoField;
            }
            set
            {
                this.memoField = value;
            }
        }

        [XmlElement(ElementName = "CustomerMsgRef")]
        public Dalteren.PRIVERIO.FieldRefEntity CustomerMsg
        {
            get
            {
                return this.customerMsgField;
            }
            set
            {
                this.customerMsgField = value;
            }
        }

        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted
        {
            get
            {
                return this.isToBePrintedField;
            }
            set
            {
                this.isToBePrintedField = value;
            }
        }

        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed
        {
            get
            {
                return this.isToBeEmailedField;
            }
            set
            {
                this.isToBeEmailedField = value;
            }
        }

        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public Dalteren.PRIVERIO.FieldRefEntity CustomerSalesTaxCode
        {
            get
            {
                return this.customerSalesTaxCodeField;
            }
            set
            {
                this.customerSalesTaxCodeField = value;
            }
        }

        /// <summary>
        /// Each LinkedTxn element becomes one entry, and entries keep their document order.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns
        {
            get
            {
                return this.linkedTxnField;
            }
            set
            {
                this.linkedTxnField = value;
            }
        }

        /// <summary>
        /// Plain lines come from CreditMemoLineRet and grouped lines from CreditMemoLineGroupRet.
        /// They land in two separate lists, so their relative order in the document is not kept
        /// across the two.
        /// </summary>
        [XmlElement(ElementName = "CreditMemoLineRet")]
        public List<SalesLine> SalesLines
        {
            get
            {
                return this.salesLineField;
            }
            set
            {
                this.salesLineField = value;
            }
        }

        [XmlElement(ElementName = "CreditMemoLineGroupRet")]
        public List<SalesGroupLine> SalesItemGroupLines
        {
            get
            {
                return this.salesGroupLineField;
            }
            set
            {
                this.salesGroupLineField = value;
            }
        }

        [XmlElement(ElementName = "Other")]
        public string Other
        {
            get
            {
                return this.otherField;
            }
            set
            {
                this.otherField = value;
            }
        }

        /// <summary>
        /// SalesTaxTotal and SalesTaxPercentage map to TotalTax and TaxPersentage. Both hold raw
        /// text, and nothing here checks them against each other, the lines or TotalAmount.
        /// </summary>
        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax
        {
            get
            {
                return this.salesTaxTotalField;
            }
            set
            {
                this.salesTaxTotalField = value;
            }
        }

        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPersentage
        {
            get
            {
                return this.salesTaxPercentageField;
            }
            set
            {
                this.salesTaxPercentageField = value;
            }
        }

        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount
        {
            get
            {
                return this.totalAmountField;
            }
            set
            {
                this.totalAmountField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this property out of both reading and writing. It holds a value only
        /// when code assigns one, and it is lost if the memo goes through XML and back.
        /// </summary>
        [XmlIgnore]
        public string EmailAddr
        {
            get
            {
                return this.emailAddr;
            }
            set
            {
                this.emailAddr = value;
            }
        }

        private string isTaxIncluded;

        /// <summary>
        /// Mapped like the other flags: the IsTaxIncluded text is stored as is, with no bool
        /// conversion.
        /// </summary>
        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded
        {
            get
            {
                return this.isTaxIncluded;
            }
            set
            {
                this.isTaxIncluded = value;
            }
        }


        /// <summary>
        /// This is an overload taking three strings, not the Equals(object) override, so it runs
        /// only when called explicitly. It returns true only when the date text parses exactly to
        /// dateFormat, IsOnDay accepts the parsed value, and Customer.FullName equals customer. Any
        /// failing step falls through to false.
        /// </summary>
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            // The whole string must fit dateFormat, and with DateTimeStyles.None surrounding
            // spaces are rejected. For example, text using slashes checked against the format
            // yyyy-MM-dd fails. A null or empty txnStrDate also fails, so the method returns false
            // instead of throwing.
            DateTime strtxndate;
            // A null provider means the current culture supplies month and day names and
            // separators. TxnDate is read with the invariant culture and only the date parts are
            // compared, so a time of day is ignored.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out strtxndate))
                if (IsOnDay(strtxndate))
                    if (this.Customer.FullName == customer)
                    {
                        // Reached only when all three nested checks pass. They run in order, so
                        // the customer is never compared for text that does not parse or for a
                        // date that IsOnDay rejects.
                        return true;
                    }

            // This single exit serves every failing step. Bad date text yields false here, not an
            // exception, because TryParseExact is used rather than ParseExact.
            return false;
        }
    }
}
