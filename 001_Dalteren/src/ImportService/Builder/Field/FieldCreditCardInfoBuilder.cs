/*
 * Builds the credit card input and result fields of a payment record from raw strings. The input
 * field is created when any one of its six values is non-empty, and it copies all six as given,
 * including empty ones. The result field needs all four of code, message, transaction id and
 * account number. Its payment status is reduced to one of two values by PaymentStatus.
 */
using PRIVERIO.QuickBooks.Field;

using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

using System;

namespace ImportService.Builder.Field
{
    class FieldCreditCardInfoBuilder
    {
        private readonly static JobLogger LOG = JobLogger.getLogger(typeof(FieldCreditCardInfoBuilder));

        internal static CreditCardTxnInputInfo GetField(BuilderContext builderContext, string number, string name, string expMonth, string expYear, string address, string postalCode)
        {
            CreditCardTxnInputInfo fieldCreditCardInfo = null;
            if (!string.IsNullOrEmpty(number) || !string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(expMonth) || !string.IsNullOrEmpty(expYear) || !string.IsNullOrEmpty(address) || !string.IsNullOrEmpty(postalCode))
            {
                fieldCreditCardInfo = new CreditCardTxnInputInfo();
                fieldCreditCardInfo.CreditCardNumber = number;
                fieldCreditCardInfo.NameOnCard = name;
                fieldCreditCardInfo.ExpirationMonth = expMonth;
                fieldCreditCardInfo.ExpirationYear = expYear;
                fieldCreditCardInfo.CreditCardAddress = address;
                fieldCreditCardInfo.CreditCardPostalCode = postalCode;
            }

            return fieldCreditCardInfo;
        }

        internal static CreditCardTxnResultInfo GetResultField(BuilderContext builderContext, string code, string message, string txnId, string accountNumber, string paymentStatus, string authTime)
        {
            /// <remarks>
            /// 	<AuthorizationCode>String</AuthorizationCode>
            /// 	<AVSStreet>String</AVSStreet>
            /// 	<AVSZip>String</AVSZip>
            /// 	<CreditCardTransID>String</CreditCardTransID>
            /// 	<MerchantAccountNumber>String</MerchantAccountNumber>
            /// 	<PaymentStatus>Completed or Declined</PaymentStatus>
            /// 	<ResultCode>Integer</ResultCode>
            /// 	<ResultMessage>String</ResultMessage>
            /// 	<TxnAuthorizationTime>DateTime</TxnAuthorizationTime>
            /// </remarks>

            CreditCardTxnResultInfo fieldCreditCardTxn = null;
            // If any of the four is null or empty, null is returned, even when a payment status or
            // authorization time is supplied.
            if (!string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(message) && !string.IsNullOrEmpty(txnId) && !string.IsNullOrEmpty(accountNumber))
            {
                fieldCreditCardTxn = new CreditCardTxnResultInfo();
                fieldCreditCardTxn.ResultCode = code;
                fieldCreditCardTxn.ResultMessage = message;
                fieldCreditCardTxn.CreditCardTransID = txnId;
                fieldCreditCardTxn.MerchantAccountNumber = accountNumber;
                fieldCreditCardTxn.PaymentStatus = PaymentStatus(paymentStatus);
                // With no authorization time given, the current local time formatted as an
                // XML date-time is used.
                fieldCreditCardTxn.TxnAuthorizationTime = authTime ?? DateTime.Now.ToString("s");
            }

            return fieldCreditCardTxn;
        }

        /// <summary>
        /// The text is trimmed and lowercased first. "declined" or "decline" (so also " Declined ")
        /// give Declined, and anything else, including null, empty or "failed", gives Completed.
        /// </summary>
        private static string PaymentStatus(string paymentStatus)
        {
            string status = "Completed";
            if (!string.IsNullOrEmpty(paymentStatus))
            {
                paymentStatus = paymentStatus.Trim().ToLower();
                if (paymentStatus == "declined" || paymentStatus == "decline")
                    status = "Declined";
            }

            return status;
        }
    }
}
