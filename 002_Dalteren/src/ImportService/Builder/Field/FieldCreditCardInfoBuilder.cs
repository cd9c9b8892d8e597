/*
 * Maps loose card strings into the input and result info objects of a card transaction, or returns
 * null when the data is insufficient. GetField needs any one field present, while GetResultField
 * needs all four identifying fields. PaymentStatus reduces the free-text status to "1" or "0".
 */
using System;
using PRIVERIO.QuickBooks.Field;
using ImportService.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    internal class FieldCreditCardInfoBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCreditCardInfoBuilder));

        internal static CreditCardTxnInputInfo GetField(BuilderContext builderContext, String number, String name, String expMonth, String expYear, String address, String postalCode)
        {
            CreditCardTxnInputInfo cardTxnInputInfo = null;
            // Any single non-empty argument is enough to build the object, and null or empty
            // arguments are copied as they are.
            if (!string.IsNullOrEmpty(number) || !string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(expMonth) || !string.IsNullOrEmpty(expYear) || !string.IsNullOrEmpty(address) || !string.IsNullOrEmpty(postalCode))
            {
                cardTxnInputInfo = new CreditCardTxnInputInfo();
                cardTxnInputInfo.CreditCardNumber = number;
                cardTxnInputInfo.NameOnCard = name;
                cardTxnInputInfo.ExpirationMonth = expMonth;
                cardTxnInputInfo.ExpirationYear = expYear;
                cardTxnInputInfo.CreditCardAddress = address;
                cardTxnInputInfo.CreditCardPostalCode = postalCode;
            }
            return cardTxnInputInfo;
        }
        internal static CreditCardTxnResultInfo GetResultField(BuilderContext builderContext, String code, String message, String txnId, String accountNumber, String paymentStatus, String authTime)
        {
            CreditCardTxnResultInfo cardTxnResultInfo = null;
            // Code, message, txnId and accountNumber must all be non-empty, otherwise null is
            // returned. The paymentStatus and authTime arguments are optional.
            if (!string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(message) && !string.IsNullOrEmpty(txnId) && !string.IsNullOrEmpty(accountNumber))
            {
                cardTxnResultInfo = new CreditCardTxnResultInfo();
                cardTxnResultInfo.ResultCode = code;
                cardTxnResultInfo.ResultMessage = message;
                cardTxnResultInfo.CreditCardTransID = txnId;
                cardTxnResultInfo.MerchantAccountNumber = accountNumber;
                cardTxnResultInfo.PaymentStatus = PaymentStatus(paymentStatus);
                // With no authorization time given, the current local time formatted as an XML
                // date-time is used.
                cardTxnResultInfo.TxnAuthorizationTime = authTime ?? DateTime.Now.ToString("s");
            }
            return cardTxnResultInfo;
        }

        /// <summary>
        /// The status is trimmed and lowercased before comparison, so " Completed " gives "1".
        /// Anything else, including null or "paid", gives "0".
        /// </summary>
        private static string PaymentStatus(string paymentStatus)
        {
            string value = "0";
            if (!string.IsNullOrEmpty(paymentStatus))
            {
                paymentStatus = paymentStatus.Trim().ToLower();
                if (paymentStatus == "complete" || paymentStatus == "completed")
                    value = "1";
            }
            return value;
        }
    }
}
