/*
 * Object model for a credit card transaction XML element, read and written with XmlSerializer.
 * CreditCardTxnInfo pairs two child elements: the input details sent for the transaction and the
 * result details returned for it. Every property carries an XmlElement attribute that sets its
 * element name explicitly, so renaming a property does not change the XML. Every leaf value is a
 * plain string, so no parsing, range checking or formatting happens during serialization. Null
 * properties are left out when writing, and missing elements stay null when reading.
 */
using System.Xml.Serialization;

namespace PRIVERIO.QuickBooks.Field
{
    /// <summary>
    /// Container for the two child elements. Either one may be absent, and the matching property
    /// then stays null.
    /// </summary>
    public class CreditCardTxnInfo
    {
        private CreditCardTxnInputInfo _creditCardTxnInputInfo;
        private CreditCardTxnResultInfo _creditCardTxnResultInfo;

        [XmlElement(ElementName = "CreditCardTxnInputInfo")]
        public CreditCardTxnInputInfo CreditCardTxnInputInfo
        {
            get { return _creditCardTxnInputInfo; }
            set { _creditCardTxnInputInfo = value; }
        }

        [XmlElement(ElementName = "CreditCardTxnResultInfo")]
        public CreditCardTxnResultInfo CreditCardTxnResultInfo
        {
            get { return _creditCardTxnResultInfo; }
            set { _creditCardTxnResultInfo = value; }
        }
    }

    /// <summary>
    /// Card details supplied with the transaction, each kept as raw element text.
    /// </summary>
    public class CreditCardTxnInputInfo
    {
        private string _creditCardNumber;
        private string _expirationMonth;
        private string _expirationYear;
        private string _nameOnCard;
        private string _creditCardAddress;
        private string _transactionMode;
        private string _creditCardPostalCode;

        /// <summary>
        /// The number is stored as a string, so leading zeros, spacing and length pass through
        /// unchanged.
        /// </summary>
        [XmlElement(ElementName = "CreditCardNumber")]
        public string CreditCardNumber
        {
            get { return _creditCardNumber; }
            set { _creditCardNumber = value; }
        }

        /// <summary>
        /// The month and year are separate strings and are not combined or checked against each
        /// other.
        /// </summary>
        [XmlElement(ElementName = "ExpirationMonth")]
        public string ExpirationMonth
        {
            get { return _expirationMonth; }
            set { _expirationMonth = value; }
        }

        [XmlElement(ElementName = "ExpirationYear")]
        public string ExpirationYear
        {
            get { return _expirationYear; }
            set { _expirationYear = value; }
        }

        [XmlElement(ElementName = "NameOnCard")]
        public string NameOnCard
        {
            get { return _nameOnCard; }
            set { _nameOnCard = value; }
        }

        [XmlElement(ElementName = "CreditCardAddress")]
        public string CreditCardAddress
        {
            get { return _creditCardAddress; }
            set { _creditCardAddress = value; }
        }

        /// <summary>
        /// This is free text with no enumeration, so the serializer accepts any value.
        /// </summary>
        [XmlElement(ElementName = "TransactionMode")]
        public string TransactionMode
        {
            get { return _transactionMode; }
            set { _transactionMode = value; }
        }

        [XmlElement(ElementName = "CreditCardPostalCode")]
        public string CreditCardPostalCode
        {
            get { return _creditCardPostalCode; }
            set { _creditCardPostalCode = value; }
        }
    }

    /// <summary>
    /// Outcome details for the transaction, filled in when a response element is deserialized.
    /// </summary>
    public class CreditCardTxnResultInfo
    {
        private string _resultCode;
        private string _resultMessage;
        private string _creditCardTransID;
        private string _merchantAccountNumber;
        private string _authorizationCode;
        private string _paymentStatus;
        private string _txnAuthorizationTime;

        /// <summary>
        /// The code is kept as text, so callers compare it as a string rather than a number.
        /// </summary>
        [XmlElement(ElementName = "ResultCode")]
        public string ResultCode
        {
            get { return _resultCode; }
            set { _resultCode = value; }
        }

        [XmlElement(ElementName = "ResultMessage")]
        public string ResultMessage
        {
            get { return _resultMessage; }
            set { _resultMessage = value; }
        }

        [XmlElement(ElementName = "CreditCardTransID")]
        public string CreditCardTransID
        {
            get { return _creditCardTransID; }
            set { _creditCardTransID = value; }
        }

        [XmlElement(ElementName = "MerchantAccountNumber")]
        public string MerchantAccountNumber
        {
            get { return _merchantAccountNumber; }
            set { _merchantAccountNumber = value; }
        }

        [XmlElement(ElementName = "AuthorizationCode")]
        public string AuthorizationCode
        {
            get { return _authorizationCode; }
            set { _authorizationCode = value; }
        }

        [XmlElement(ElementName = "PaymentStatus")]
        public string PaymentStatus
        {
            get { return _paymentStatus; }
            set { _paymentStatus = value; }
        }

        /// <summary>
        /// The time is stored as the raw string, not a DateTime, so no time zone or format
        /// conversion takes place.
        /// </summary>
        [XmlElement(ElementName = "TxnAuthorizationTime")]
        public string TxnAuthorizationTime
        {
            get { return _txnAuthorizationTime; }
            set { _txnAuthorizationTime = value; }
        }
    }
}
