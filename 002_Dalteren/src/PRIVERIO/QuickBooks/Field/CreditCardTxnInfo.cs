/*
 * Holds the input and result parts of a credit card transaction response. XmlSerializer binds each
 * part to the child element named in its attribute, and a part stays null when its element is
 * absent.
 */
using System.Xml.Serialization;

namespace PRIVERIO.QuickBooks.Field
{
    /// <summary>
    /// <c>CreditCardTxnInfo</c> represents an aggregate with result info from CreidCardPaymentTxnAdd
    /// </summary>
    public class CreditCardTxnInfo
    {
        private CreditCardTxnInputInfo creditCardTxnInputInfo;
        private CreditCardTxnResultInfo creditCardTxnResultInfo;

        [XmlElement(ElementName = "CreditCardTxnInputInfo")]
		public CreditCardTxnInputInfo CreditCardTxnInputInfo
        {
			get { return creditCardTxnInputInfo; }
			set { creditCardTxnInputInfo = value; }
		}
        [XmlElement(ElementName = "CreditCardTxnResultInfo")]
        public CreditCardTxnResultInfo CreditCardTxnResultInfo
        {
            get { return creditCardTxnResultInfo; }
            set { creditCardTxnResultInfo = value; }
        }
	}
}
