using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// This class holds an account list entity in quickbooks
    /// </summary>
    [XmlRoot("AccountRet")]
    public class Account : ListEntity
    {
        #region Fields
        private string _accountType;
        private string _specialAccountType;
        private string _accountNumber;
        private string _bankNumber;
        private string _description;
        /// <summary>
        /// Balances are kept as strings, so the text from the XML is held exactly as received and
        /// no number parsing happens during deserialization.
        /// </summary>
        private string _balance;
        private string _openBalance;
        private string _openBalanceDate;
        private string _taxLineID;
        private FieldTaxLine _taxLineInfo;
        private string _totalBalance;
        private FieldRefEntity _currency;
        private FieldRefEntity _salesTaxCode;
        #endregion

        /// <summary>
        /// This property specifies the account Type
        /// </summary>  
        [XmlElement(ElementName = "AccountType")]
        public string AccountType
        {
            get { return _accountType; }
            set { _accountType = value; }
        }

        /// <summary>
        /// This property specifies the special account type
        /// </summary>  
        [XmlElement(ElementName = "SpecialAccountType")]
        public string SpecialAccountType
        {
            get { return _specialAccountType; }
            set { _specialAccountType = value; }
        }

        /// <summary>
        /// This property specifies the account number
        /// </summary> 
        [XmlElement(ElementName = "AccountNumber")]
        public string AccountNumber
        {
            get { return _accountNumber; }
            set { _accountNumber = value; }
        }
        
        /// <summary>
        /// This property specifies the bank number
        /// </summary> 
        [XmlElement(ElementName = "BankNumber")]
        public string BankNumber
        {
            get { return _bankNumber; }
            set { _bankNumber = value; }
        }

        /// <summary>
        /// This property specifies the account possible description
        /// </summary> 
        [XmlElement(ElementName = "Desc")]
        public string Description
        {
            // The XML element name is "Desc", not "Description"; renaming the ElementName breaks
            // matching with the existing messages.
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// This property specifies the account balance
        /// </summary> 
        [XmlElement(ElementName = "Balance")]
        public string Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }

        /// <summary>
        /// This property specifies the account open balance
        /// </summary>
        [XmlIgnore]
        public string OpenBalance
        {
            // OpenBalance is marked XmlIgnore, so it is never read from or written to the
            // AccountRet XML and only holds a value set in code.
            get { return _openBalance; }
            set { _openBalance = value; }
        }

        /// <summary>
        /// This property specifies the account open balance date
        /// </summary>
        [XmlIgnore]
        public string OpenBalanceDate
        {
            // OpenBalanceDate is also XmlIgnore, so it never takes part in serialization and is
            // kept as an unparsed string.
            get { return _openBalanceDate; }
            set { _openBalanceDate = value; }
        }

        /// <summary>
        /// This property specifies the account tax line id
        /// </summary>
        [XmlIgnore]
        public string TaxLineID
        {
            // TaxLineID is XmlIgnore; the tax line travels in the XML only through the
            // TaxLineInfoRet element below, so this value is not filled when reading.
            get { return _taxLineID; }
            set { _taxLineID = value; }
        }

        /// <summary>
        /// This property specifies the account tax line
        /// </summary>
        [XmlElement(ElementName = "TaxLineInfoRet")]
        public FieldTaxLine TaxLine
        {
            // This maps the nested "TaxLineInfoRet" element; it stays null when that element is
            // absent from the message.
            get { return _taxLineInfo; }
            set { _taxLineInfo = value; }
        }
        
        /// <summary>
        /// This property specifies the account total balance
        /// </summary> 
        [XmlElement(ElementName = "TotalBalance")]
        public string TotalBalance
        {
            get { return _totalBalance; }
            set { _totalBalance = value; }
        }

        /// <summary>
        /// This property specifies the account currency
        /// </summary> 
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            // This stays null when the message has no CurrencyRef; XmlSerializer leaves a null
            // reference out when writing.
            get { return _currency; }
            set { _currency = value; }
        }

        /// <summary>
        /// This property specifies the account sales tax code
        /// </summary> 
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            get { return _salesTaxCode; }
            set { _salesTaxCode = value; }
        }
    }
}
