/*
 * Builds one XML request element for a bill payment, expressing it as a check when the payment
 * method equals the name of EntityType.Check and as a credit-card charge otherwise. As with the
 * other transactions, a null TxnID selects the add tags and anything else selects the modify tags,
 * with all tag names taken from QBConst. Header fields are written first. Then one
 * applied-to-transaction element is added per entry in AppliedToTxns, each holding its own
 * set-credit elements before its discount fields. The returned request is created from xmlDoc but
 * not inserted into it.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;
using ImportService.Helper;
using System.Runtime.CompilerServices;

namespace ImportService.Transformer.Transaction
{
    class BillPaymentTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BillPaymentTransformer));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            BillPayment billPayment = (BillPayment)qbEntity;
            var addRq = billPayment.TxnID == null;
            LOG.Debug("BillPayment Number [{0}] RequestId [{1}] AddRq [{2}] building query ...", billPayment.RefNumber, billPayment.RequestId, addRq);
            // The comparison is an exact, case-sensitive string match against the enum member name
            // "Check"; any other value, including "check", produces a credit-card charge.
            var isCheckPay = billPayment.PaymentMethod == EntityType.Check.ToString();

            XmlElement MainElement = xmlDoc.CreateElement(isCheckPay ? (addRq  ? QBConst.TAG_CHECK_ADD_RQ : QBConst.TAG_CHECK_MOD_RQ) :
                (addRq ? QBConst.TAG_CREDIT_CARD_CHARGE_ADD_RQ : QBConst.TAG_CREDIT_CARD_CHARGE_MOD_RQ));
            MainElement.SetAttribute(QBConst.ATTRIBUTE_REQ_ID, billPayment.RequestId);
            XmlElement BillPaymentAdd = xmlDoc.CreateElement(isCheckPay ? (addRq ? QBConst.TAG_CHECK_ADD : QBConst.TAG_CHECK_MOD) :
                (addRq ? QBConst.TAG_CREDIT_CARD_CHARGE_ADD : QBConst.TAG_CREDIT_CARD_CHARGE_MOD));

            MainElement.AppendChild(BillPaymentAdd);
            AppendStringWoCheck(xmlDoc, BillPaymentAdd, QBConst.TAG_TXN_ID, billPayment.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, BillPaymentAdd, QBConst.TAG_EDIT_SEQUENCE, billPayment.EditSequence, 1, job);
            // Payee and AP account are written only for new payments; modify requests omit them.
            if (addRq)
            {
                AppendRef(xmlDoc, BillPaymentAdd, QBConst.TAG_PAYEE_REF, billPayment.Payee, 1, job);
                AppendRef(xmlDoc, BillPaymentAdd, QBConst.TAG_ACCOUNT_REF, billPayment.APAccount, 1, job);
            }
            AppendDate(xmlDoc, BillPaymentAdd, QBConst.TAG_TXNDATE, billPayment.TxnDate, 1, job);
            // The account element follows the transaction kind: a bank account for checks, a
            // credit-card account for charges.
            if (isCheckPay)
            {
                AppendRef(xmlDoc, BillPaymentAdd, QBConst.TAG_BANK_ACCOUNT_REF, billPayment.BankAccount, 1, job);
            }
            else
            {
                AppendRef(xmlDoc, BillPaymentAdd, QBConst.TAG_CREDIT_CARD_ACCOUNT_REF, billPayment.CreditCardAccount, 1, job);
            }

            // The exchange rate is written at one of two positions depending on the request form.
            // On modify it comes right after the account, and on add after the memo. Only one of
            // the two branches can run per call.
            if (BuilderUtils.IsMultiCurrencyOn(job) && !addRq)
                AppendString(xmlDoc, BillPaymentAdd, QBConst.TAG_EXCHANGE_RATE, billPayment.ExchangeRate, 15, 8, job);

            // For a check with no RefNumber, IsToBePrinted is written and RefNumber is skipped.
            // Otherwise RefNumber is written only when ApplyTxnNoFromFile is set, so a credit-card
            // charge with an empty RefNumber and the setting on still passes that empty value.
            if (string.IsNullOrEmpty(billPayment.RefNumber) && isCheckPay)
                AppendString(xmlDoc, BillPaymentAdd, QBConst.TAG_IS_TO_BE_PRINTED, billPayment.IsToBePrinted, 5, 1, job);
            else if (job.JobContext.ImportSetting.ApplyTxnNoFromFile)
                AppendString(xmlDoc, BillPaymentAdd, QBConst.TAG_REF_NUMBER, billPayment.RefNumber, 11, 1, job);

            AppendString(xmlDoc, BillPaymentAdd, QBConst.TAG_MEMO, billPayment.Memo, 4095, 3, job);

            if (BuilderUtils.IsMultiCurrencyOn(job) && addRq)
                AppendString(xmlDoc, BillPaymentAdd, QBConst.TAG_EXCHANGE_RATE, billPayment.ExchangeRate, 15, 8, job);

            // A null AppliedToTxns list adds no applied elements; the same null-conditional
            // pattern skips a null SetCredits list below.
            billPayment.AppliedToTxns?.ForEach(appliedTxn =>
            {
                XmlElement AppliedTxnAdd = xmlDoc.CreateElement(addRq ? QBConst.TAG_APPLIED_TO_TXN_ADD : QBConst.TAG_APPLIED_TO_TXN_MOD);
                AppendStringWoCheck(xmlDoc, AppliedTxnAdd, QBConst.TAG_TXN_ID, appliedTxn.TxnID, 1, job);
                AppendAmount(xmlDoc, AppliedTxnAdd, QBConst.TAG_PAYMENT_AMOUNT, appliedTxn.Amount, 1, job);

                appliedTxn.SetCredits?.ForEach(setCredit =>
                {
                    // Set-credit elements land between the payment amount and the discount fields
                    // because of where this loop sits.
                    XmlElement SetCreditAdd = xmlDoc.CreateElement(QBConst.TAG_SET_CREDIT);
                    AppendStringWoCheck(xmlDoc, SetCreditAdd, QBConst.TAG_CREDIT_TXN_ID, setCredit.CreditTxnID, 1, job);
                    AppendAmount(xmlDoc, SetCreditAdd, QBConst.TAG_APPLIED_AMOUNT, setCredit.AppliedAmount, 1, job);
                    AppliedTxnAdd.AppendChild(SetCreditAdd);
                });

                AppendAmount(xmlDoc, AppliedTxnAdd, QBConst.TAG_DISCOUNT_AMOUNT, appliedTxn.DiscountAmount, 1, job);
                AppendRef(xmlDoc, AppliedTxnAdd, QBConst.TAG_DISCOUNT_ACCOUNT_REF, appliedTxn.DiscountAccount, 1, job);
                AppendRef(xmlDoc, AppliedTxnAdd, QBConst.TAG_DISCOUNT_CLASS_REF, appliedTxn.DiscountClass, 1, job);

                // Each applied element is attached after all its children, so applied transactions
                // appear in list order after the header fields.
                BillPaymentAdd.AppendChild(AppliedTxnAdd);
            });
            LOG.Debug("BillPayment Number [{0}] query successfully built !! ", billPayment.RefNumber);
            return MainElement;
        }
    }
}
