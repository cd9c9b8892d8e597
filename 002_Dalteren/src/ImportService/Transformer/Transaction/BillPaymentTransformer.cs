/*
 * Turns a bill payment entity into one BillPaymentCheck or BillPaymentCreditCard request element,
 * with add chosen when TxnID is null and modify otherwise. Header fields come first, followed by
 * one applied-to element per entry in AppliedToTxns, each with its payment amount, credit
 * applications and discount details. Payee and AP account are written only for new payments. The
 * inherited Append helpers write each field, and the finished wrapper is returned without being
 * attached to the document.
 */
using System.Web;
using System.Xml;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.Helper;

namespace ImportService.Transformer.Transaction
{
    class BillPaymentTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(BillPaymentTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Dalteren.PRIVERIO.BillPayment billPayment = (Dalteren.PRIVERIO.BillPayment)qbEntity;

            bool addRq = billPayment.TxnID == null;
            
            LOG.Debug("BuilderXml {0} requestId = {1} addRq = {2}", billPayment.RefNumber, billPayment.RequestId, addRq);
            
            // This is an ordinal, case-sensitive comparison, so any other value, including null or
            // "check", produces a credit card payment.
            bool isBillPaymentCheck = (billPayment.PaymentMethod == "Check");

            // For example, a check payment with no TxnID yields BillPaymentCheckAddRq wrapping
            // BillPaymentCheckAdd.
            XmlElement billPaymentRsElement = xmlDoc.CreateElement(isBillPaymentCheck ? (addRq ? "BillPaymentCheckAddRq" : "BillPaymentCheckModRq") : (addRq ? "BillPaymentCreditCardAddRq" : "BillPaymentCreditCardModRq"));
            billPaymentRsElement.SetAttribute("requestID", billPayment.RequestId);

            XmlElement BillPaymentAdd = xmlDoc.CreateElement(isBillPaymentCheck ? (addRq ? "BillPaymentCheckAdd" : "BillPaymentCheckMod") : (addRq ? "BillPaymentCreditCardAdd" : "BillPaymentCreditCardMod"));
            billPaymentRsElement.AppendChild(BillPaymentAdd);
            AppendStringWoCheck(xmlDoc, BillPaymentAdd, "TxnID", billPayment.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, BillPaymentAdd, "EditSequence", billPayment.EditSequence, 1, job);

            // Payee and AP account are written only on add; a modify request omits them even when
            // the entity has values.
            if (addRq)
            {
                AppendRef(xmlDoc, BillPaymentAdd, "PayeeEntityRef", billPayment.Payee, 1, job);
            }
            if (addRq)
            {
                AppendRef(xmlDoc, BillPaymentAdd, "APAccountRef", billPayment.APAccount, 1, job);
            }
            AppendDate(xmlDoc, BillPaymentAdd, "TxnDate", billPayment.TxnDate, 1, job);
            // Only one of the two account references is written: the bank account for checks and
            // the credit card account otherwise.
            if (isBillPaymentCheck)
                AppendRef(xmlDoc, BillPaymentAdd, "BankAccountRef", billPayment.BankAccount, 1, job);
            else
                AppendRef(xmlDoc, BillPaymentAdd, "CreditCardAccountRef", billPayment.CreditCardAccount, 1, job);
            // ExchangeRate is appended here on modify and after Memo on add, so its place among
            // the siblings depends on the request kind.
            if (BuilderUtils.IsMultiCurrencyOn(job) && !addRq) AppendString(xmlDoc, BillPaymentAdd, "ExchangeRate", billPayment.ExchangeRate, 15, 8, job);
            // An empty RefNumber on a check sends IsToBePrinted instead of a number. Otherwise
            // RefNumber is sent only when the setting takes numbers from the file, so a credit
            // card payment with an empty RefNumber still passes it on to AppendString.
            if (string.IsNullOrEmpty(billPayment.RefNumber) & isBillPaymentCheck)
                AppendString(xmlDoc, BillPaymentAdd, "IsToBePrinted", billPayment.IsToBePrinted, 5, 1, job);
            else if (job.JobContext.ImportSetting.ApplyTxnNoFromFile) 
                AppendString(xmlDoc, BillPaymentAdd, "RefNumber", billPayment.RefNumber, 11, 1, job);
            AppendString(xmlDoc, BillPaymentAdd, "Memo", billPayment.Memo, 4095, 3, job);
            if (BuilderUtils.IsMultiCurrencyOn(job) && addRq) AppendString(xmlDoc, BillPaymentAdd, "ExchangeRate", billPayment.ExchangeRate, 15, 8, job);

            // A null AppliedToTxns list adds no applied elements; otherwise each entry becomes one
            // child, in list order.
            billPayment.AppliedToTxns?.ForEach(appliedTxn =>
            {
                XmlElement AppliedTxnAdd = xmlDoc.CreateElement(addRq ? "AppliedToTxnAdd" : "AppliedToTxnMod");
                AppendStringWoCheck(xmlDoc, AppliedTxnAdd, "TxnID", appliedTxn.TxnID, 1, job);
                AppendAmount(xmlDoc, AppliedTxnAdd, "PaymentAmount", appliedTxn.Amount, 1, job);
                // SetCredit children go after PaymentAmount and before the discount fields in the
                // same applied element; a null SetCredits list adds none.
                appliedTxn.SetCredits?.ForEach(setCredit =>
                {
                    XmlElement SetCredit = xmlDoc.CreateElement("SetCredit");
                    AppendStringWoCheck(xmlDoc, SetCredit, "CreditTxnID", setCredit.CreditTxnID, 1, job);
                    AppendAmount(xmlDoc, SetCredit, "AppliedAmount", setCredit.AppliedAmount, 1, job);
                    AppliedTxnAdd.AppendChild(SetCredit);
                });
                AppendAmount(xmlDoc, AppliedTxnAdd, "DiscountAmount", appliedTxn.DiscountAmount, 1, job);
                AppendRef(xmlDoc, AppliedTxnAdd, "DiscountAccountRef", appliedTxn.DiscountAccount, 1, job);
                AppendRef(xmlDoc, AppliedTxnAdd, "DiscountClassRef", appliedTxn.DiscountClass, 1, job);

                BillPaymentAdd.AppendChild(AppliedTxnAdd);
            });

            LOG.Debug("BuilderXml {0} DONE", billPayment.RefNumber);
            return billPaymentRsElement;
        }
    }
}
