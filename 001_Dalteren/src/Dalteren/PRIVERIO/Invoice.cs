/*
 * Maps an InvoiceRet XML element onto an Invoice object for XmlSerializer, with one property per
 * child element, and adds a test that matches an invoice by customer name and day. Reference
 * elements become FieldRefEntity objects, addresses become FieldAddr, and most other values are
 * kept as the raw element text in strings. Nothing is parsed or checked when the object is loaded.
 * Repeated line and link elements are gathered into lists. The Equals overload is the only logic:
 * it parses a caller-supplied date string, then combines the inherited IsOnDay check with a
 * comparison of the customer's full name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Dalteren.PRIVERIO

{
    /// <summary>
    /// XmlRoot sets the element name used when an Invoice is the document root. The element names
    /// on the properties below set the names of the child elements inside it.
    /// </summary>
    [XmlRoot("InvoiceRet")]
    public class Invoice : TxnEntity
    {
        /// <summary>
        /// The backing fields have no initializers, so on a new Invoice every reference, string and
        /// list is null. The properties pass values through unchanged, so an element missing from
        /// the XML leaves its property null.
        /// </summary>
        private FieldRefEntity _Customer;
        private FieldRefEntity _Class;
        private FieldRefEntity _Currency;
        private FieldRefEntity _ARAccount;
        private FieldRefEntity _Template;
        private FieldAddr _BillAddr;
        private FieldAddr _ShipAddr;
        /// <summary>
        /// Flags such as IsPending are stored as the raw element text, not as bool. Callers must
        /// compare the text themselves, and a null value means the element was absent.
        /// </summary>
        private string _IsPending;
        private string _IsFinanceCharge;
        private string _PONumber;
        private FieldRefEntity _Terms;
        private string _DueDate;
        private FieldRefEntity _SalesRep;
        private string _FOB;
        private string _Other;
        /// <summary>
        /// Amounts, rates and dates are strings too, so loading does no numeric or date parsing and
        /// no culture rules apply. Any arithmetic needs an explicit parse by the caller.
        /// </summary>
        private string _AppliedAmount;
        private string _BalanceRemaining;
        private string _ShipDate;
        private FieldRefEntity _ShipMethod;
        private FieldRefEntity _ItemSalesTax;
        private string _Memo;
        private FieldRefEntity _CustomerMsg;
        private string _IsToBePrinted;
        private string _IsToBeEmailed;
        private string _LinkToTxnID;
        private FieldRefEntity _CustomerSalesTaxCode;
        private string _ExchangeRate;
        private string _Subtotal;
        private string _SalesTaxTotal;
        private string _SalesTaxPercentage;
        private string _ExternalGUID;
        /// <summary>
        /// The three lists stay null until they are assigned, so code that iterates them must allow
        /// for null.
        /// </summary>
        private List<LinkedTxn> _LinkedTxn;
        private List<SalesLine> _SalesLines;
        private List<SalesGroupLine> _SalesGroupLines;
        private string _IsTaxIncluded;

        /// <summary>
        /// Equals reads FullName from this reference, so it must be set for any invoice that
        /// reaches the name comparison.
        /// </summary>
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer
        {
            get
            {
                return _Customer;
            }
            set
            {
                _Customer = value;
            }
        }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get
            {
                return _Class;
            }
            set
            {
                _Class = value;
            }
        }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get
            {
                return _Currency;
            }
            set
            {
                _Currency = value;
            }
        }

        [XmlElement(ElementName = "ARAccountRef")]
        public FieldRefEntity ARAccount
        {
            get
            {
                return _ARAccount;
            }
            set
            {
                _ARAccount = value;
            }
        }

        [XmlElement(ElementName = "TemplateRef")]
        public FieldRefEntity Template
        {
            get
            {
                return _Template;
            }
            set
            {
                _Template = value;
            }
        }



        /// <summary>
        /// The XML name BillAddress differs from the property name BillAddr. Renaming the property
        /// does not change the XML, but changing the attribute does.
        /// </summary>
        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr
        {
            get
            {
                return _BillAddr;
            }
            set
            {
                _BillAddr = value;
            }
        }

        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr
        {
            get
            {
                return _ShipAddr;
            }
            set
            {
                _ShipAddr = value;
            }
        }


        [XmlElement(ElementName = "IsPending")]
        public string IsPending
        {
            get
            {
                return _IsPending;
            }
            set
            {
                _IsPending = value;
            }
        }

        [XmlElement(ElementName = "IsFinanceCharge")]
        public string IsFinanceCharge
        {
            get
            {
                return _IsFinanceCharge;
            }
            set
            {
                _IsFinanceCharge = value;
            }
        }

        [XmlElement(ElementName = "PONumber")]
        public string PONumber
        {
            get
            {
                return _PONumber;
            }
            set
            {
                _PONumber = value;
            }
        }

        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms
        {
            get
            {
                return _Terms;
            }
            set
            {
                _Terms = value;
            }
        }

        [XmlElement(ElementName = "DueDate")]
        public string DueDate
        {
            get
            {
                return _DueDate;
            }
            set
            {
                _DueDate = value;
            }
        }

        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep
        {
            get
            {
                return _SalesRep;
            }
            set
            {
                _SalesRep = value;
            }
        }

        [XmlElement(ElementName = "FOB")]
        public string FOB
        {
            get
            {
                return _FOB;
            }
            set
            {
                _FOB = value;
            }
        }

        [XmlElement(ElementName = "Other")]
        public string Other
        {
            get
            {
                return _Other;
            }
            set
            {
                _Other = value;
            }
        }

        [XmlElement(ElementName = "AppliedAmount")]
        public string AppliedAmount
        {
            get
            {
                return _AppliedAmount;
            }
            set
            {
                _AppliedAmount = value;
            }
        }

        [XmlElement(ElementName = "BalanceRemaining")]
        public string BalanceRemaining
        {
            get
            {
                return _BalanceRemaining;
            }
            set
            {
                _BalanceRemaining = value;
            }
        }

        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate
        {
            get
            {
                return _ShipDate;
            }
            set
            {
                _ShipDate = value;
            }
        }

        [XmlElement(ElementName = "ShipMethodRef")]
        public FieldRefEntity ShipMethod
        {
            get
            {
                return _ShipMethod;
            }
            set
            {
                _ShipMethod = value;
            }
        }

        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax
        {
            get
            {
                return _ItemSalesTax;
            }
            set
            {
                _ItemSalesTax = value;
            }
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get
            {
                return _Memo;
            }
            set
            {
                _Memo = value;
            }
        }

        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg
        {
            get
            {
                return _CustomerMsg;
            }
            set
            {
                _CustomerMsg = value;
            }
        }

        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted
        {
            get
            {
                return _IsToBePrinted;
            }
            set
            {
                _IsToBePrinted = value;
            }
        }

        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed
        {
            get
            {
                return _IsToBeEmailed;
            }
            set
            {
                _IsToBeEmailed = value;
            }
        }

        [XmlElement(ElementName = "LinkToTxnID")]
        public string LinkToTxnID
        {
            get
            {
                return _LinkToTxnID;
            }
            set
            {
                _LinkToTxnID = value;
            }
        }

        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode
        {
            get
            {
                return _CustomerSalesTaxCode;
            }
            set
            {
                _CustomerSalesTaxCode = value;
            }
        }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get
            {
                return _ExchangeRate;
            }
            set
            {
                _ExchangeRate = value;
            }
        }

        /// <summary>
        /// The property is named SubTotal but reads and writes the Subtotal element. The attribute,
        /// not the property name, decides the XML.
        /// </summary>
        [XmlElement(ElementName = "Subtotal")]
        public string SubTotal
        {
            get
            {
                return _Subtotal;
            }
            set
            {
                _Subtotal = value;
            }
        }

        /// <summary>
        /// TotalTax carries the SalesTaxTotal element. The name differs, so searches for the XML
        /// name must go through this attribute.
        /// </summary>
        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax
        {
            get
            {
                return _SalesTaxTotal;
            }
            set
            {
                _SalesTaxTotal = value;
            }
        }

        /// <summary>
        /// TaxPersentage holds the SalesTaxPercentage element text, kept as a string.
        /// </summary>
        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPersentage
        {
            get
            {
                return _SalesTaxPercentage;
            }
            set
            {
                _SalesTaxPercentage = value;
            }
        }

        /// <summary>
        /// ExternalID maps to the ExternalGUID element. The value is kept as text and not parsed
        /// into a Guid.
        /// </summary>
        [XmlElement(ElementName = "ExternalGUID")]
        public string ExternalID
        {
            get
            {
                return _ExternalGUID;
            }
            set
            {
                _ExternalGUID = value;
            }
        }

        /// <summary>
        /// XmlElement on a List, with no XmlArray wrapper, means each LinkedTxn element is a direct
        /// repeated child of InvoiceRet. Each occurrence adds one item to the list.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns
        {
            get
            {
                return _LinkedTxn;
            }
            set
            {
                _LinkedTxn = value;
            }
        }

        /// <summary>
        /// Plain InvoiceLineRet elements go here, and InvoiceLineGroupRet elements go to
        /// SalesGroupLines. Because they are split across two lists, the original order of plain
        /// lines relative to group lines is not kept in one sequence.
        /// </summary>
        [XmlElement(ElementName = "InvoiceLineRet")]
        public List<SalesLine> SalesLines
        {
            get
            {
                return _SalesLines;
            }
            set
            {
                _SalesLines = value;
            }
        }

        [XmlElement(ElementName = "InvoiceLineGroupRet")]
        public List<SalesGroupLine> SalesGroupLines
        {
            get
            {
                return _SalesGroupLines;
            }
            set
            {
                _SalesGroupLines = value;
            }
        }

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded
        {
            get
            {
                return _IsTaxIncluded;
            }
            set
            {
                _IsTaxIncluded = value;
            }
        }

        /// <summary>
        /// This overload takes three strings and does not override object.Equals. Collections,
        /// dictionaries and == on Invoice therefore never call it. It returns true only when the
        /// date string parses under dateFormat, the inherited IsOnDay accepts the parsed date, and
        /// the customer full name matches exactly.
        /// </summary>
        public bool Equals(string customer,string txnStrDate, string dateFormat)
        {
            DateTime txnDate;
            // With a null provider, TryParseExact uses the current culture. With
            // DateTimeStyles.None the text must match the format with no extra whitespace, so a
            // trailing space fails the parse. A null txnStrDate simply fails and ends in false,
            // while a null dateFormat makes TryParseExact throw ArgumentNullException.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out txnDate))
            {
                // The && short-circuits, so Customer is only read after IsOnDay succeeds. The
                // string == is ordinal and case-sensitive, so "ABC" against "abc" gives false. A
                // null FullName matches only a null customer argument.
                if (IsOnDay(txnDate) && this.Customer.FullName == customer)
                    return true;
            }
            // An unparsable date is treated as no match and returns false instead of throwing, so
            // callers cannot tell a bad date from a different invoice.
            return false;
        }
    }
}
