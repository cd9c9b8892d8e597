/*
 * Builds credit card elements for an import job in two shapes: one carrying the card and billing
 * details of a transaction's input, one carrying the processing result. Each overload creates a
 * detached element named by the caller and fills it through the shared XMLTransformer append
 * helpers, leaving placement in the document to the caller.
 */
using System.Xml;
using Dalteren.Common;
using PRIVERIO.QuickBooks.Field;

namespace ImportService.Transformer.Field
{
    class FieldCreditCardTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCreditCardTransformer));

        /// <summary>
        /// Input overload: writes card number, expiry month and year, cardholder name, street and
        /// postal code as string children.
        /// </summary>
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, CreditCardTxnInputInfo creditCard)
        {
            var mainElem = xmlDoc.CreateElement(elementName);
            AppendString(xmlDoc, mainElem, "ccNumber", creditCard.CreditCardNumber, 25, 1, job);
            AppendString(xmlDoc, mainElem, "expMonth", creditCard.ExpirationMonth, 12, 1, job);
            AppendString(xmlDoc, mainElem, "expYear", creditCard.ExpirationYear, 12, 1, job);
            AppendString(xmlDoc, mainElem, "nameOnCard", creditCard.NameOnCard, 41, 1, job);
            AppendString(xmlDoc, mainElem, "ccStreet", creditCard.CreditCardAddress, 41, 1, job);
            AppendString(xmlDoc, mainElem, "ccZip", creditCard.CreditCardPostalCode, 41, 1, job);
            return mainElem;
        }

        /// <summary>
        /// Result overload, chosen by the compiler when a CreditCardTxnResultInfo is passed: the
        /// result code goes through AppendNumber and the authorization time through AppendDate, the
        /// rest as strings.
        /// </summary>
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, CreditCardTxnResultInfo creditCard)
        {
            var mainElem = xmlDoc.CreateElement(elementName);
            AppendNumber(xmlDoc, mainElem, "resultCode", creditCard.ResultCode, 1, job);
            AppendString(xmlDoc, mainElem, "resultMessage", creditCard.ResultMessage, 60, 1, job);
            AppendString(xmlDoc, mainElem, "creditCardTransID", creditCard.CreditCardTransID, 24, 1, job);
            AppendString(xmlDoc, mainElem, "merchantAccountNumber", creditCard.MerchantAccountNumber, 32, 1, job);
            AppendString(xmlDoc, mainElem, "paymentStatus", creditCard.PaymentStatus, 32, 1, job);
            AppendDate(xmlDoc, mainElem, "txnAuthorizationTime", creditCard.TxnAuthorizationTime, 1, job);
            return mainElem;
        }
    }

}
