/*
 * Builds credit-card elements from one of two inputs. One is card details: number, expiry, holder
 * name, address and postal code. The other is the result of a card transaction: result code and
 * message, transaction ID, merchant account, payment status and authorization time. Both overloads
 * create a fresh element named by the caller and fill its children in a fixed sequence. Attaching
 * the element is left to the caller.
 */
using PRIVERIO.QuickBooks.Field;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Field
{
    class FieldCreditCardTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCreditCardTransformer));
        /// <summary>
        /// Chosen by overload resolution when the caller holds a CreditCardTxnInputInfo; every
        /// child goes through the string helper, including the expiration month and year.
        /// </summary>
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, CreditCardTxnInputInfo creditCard)
        {
            var tranElement = xmlDoc.CreateElement(elementName);
            AppendString(xmlDoc, tranElement, "CreditCardNumber", creditCard.CreditCardNumber, 25, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "ExpirationMonth", creditCard.ExpirationMonth, 12, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "ExpirationYear", creditCard.ExpirationYear, 12, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "NameOnCard", creditCard.NameOnCard, 41, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "CreditCardAddress", creditCard.CreditCardAddress, 41, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "CreditCardPostalCode", creditCard.CreditCardPostalCode, 41, 1, job, VALUE_CANNOT_NULL);
            return tranElement;
        }

        /// <summary>
        /// Unlike the input overload, this one mixes helpers: ResultCode goes through the number
        /// helper and TxnAuthorizationTime through the date helper.
        /// </summary>
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, CreditCardTxnResultInfo creditCard)
        {
            var tranElement = xmlDoc.CreateElement(elementName);
            AppendNumber(xmlDoc, tranElement, "ResultCode", creditCard.ResultCode, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "ResultMessage", creditCard.ResultMessage, 60, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "CreditCardTransID", creditCard.CreditCardTransID, 24, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "MerchantAccountNumber", creditCard.MerchantAccountNumber, 32, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranElement, "PaymentStatus", creditCard.PaymentStatus, 32, 1, job, VALUE_CANNOT_NULL);
            AppendDate(xmlDoc, tranElement, "TxnAuthorizationTime", creditCard.TxnAuthorizationTime, 1, job, VALUE_CANNOT_NULL);
            return tranElement;
        }

    }
}
