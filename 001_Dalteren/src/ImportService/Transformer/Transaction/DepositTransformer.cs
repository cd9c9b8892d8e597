/*
 * Builds a DepositAddRq or DepositModRq request element from a Deposit entity, choosing add or
 * modify by whether TxnID is null. Header fields, an optional cash-back block, currency and the
 * exchange rate are appended in call order, followed by one line element per deposit line. Each
 * line is written in one of two forms: a reference to an existing payment, or a full
 * entity/account line. On a modify, a line without a TxnLineID has that field filled in on the
 * line object itself.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class DepositTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(DepositTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Deposit deposit = (Deposit)qbEntity;
            // A null TxnID selects the Add element names for the request, the cash-back block and
            // every line. Any other value selects the Mod names.
            bool addRq = deposit.TxnID == null;
            LOG.Debug("Processing Entity {0}, RequestId {1}, IsAddRq {2}",
                deposit.RefNumber, deposit.RequestId, addRq);

            XmlElement requestElement = xmlDoc.CreateElement(addRq ? "DepositAddRq" : "DepositModRq");
            requestElement.SetAttribute("requestID", deposit.RequestId);
            
            XmlElement DepositAdd = xmlDoc.CreateElement(addRq ? "DepositAdd" : "DepositMod");
            requestElement.AppendChild(DepositAdd);

            AppendStringWoCheck(xmlDoc, DepositAdd, "TxnID", deposit.TxnID, 1, job, ERROR_MSG_FORMAT);
            AppendStringWoCheck(xmlDoc, DepositAdd, "EditSequence", deposit.EditSequence, 1, job, ERROR_MSG_FORMAT);
            AppendDate(xmlDoc, DepositAdd, "TxnDate", deposit.TxnDate, 1, job, ERROR_MSG_FORMAT);
            AppendRef(xmlDoc, DepositAdd, "DepositToAccountRef", deposit.DepositToAccount, 1, job, ERROR_MSG_FORMAT);
            AppendString(xmlDoc, DepositAdd, "Memo", deposit.Memo, 4095, 1, job, ERROR_MSG_FORMAT);

            // The cash-back block is emitted only when CashBack is not null. Its position between
            // Memo and CurrencyRef comes from the order of these calls.
            if (deposit.CashBack != null)
            {
                XmlElement CashBackInfo = xmlDoc.CreateElement(addRq ? "CashBackInfoAdd" : "CashBackInfoMod");

                AppendRef(xmlDoc, CashBackInfo, "AccountRef", deposit.CashBack.Account, 1, job, ERROR_MSG_FORMAT);
                AppendString(xmlDoc, CashBackInfo, "Memo", deposit.CashBack.Memo, 4095, 1, job, ERROR_MSG_FORMAT);
                AppendAmount(xmlDoc, CashBackInfo, "Amount", deposit.CashBack.Amount, 1, job, ERROR_MSG_FORMAT);
                DepositAdd.AppendChild(CashBackInfo);
            }
            AppendRef(xmlDoc, DepositAdd, "CurrencyRef", deposit.Currency, 8, job, ERROR_MSG_FORMAT);
            // ExchangeRate is written only when the job has multi-currency on, while CurrencyRef
            // above is passed on in every case.
            if (BuilderUtils.IsMultiCurrencyOn(job))
            {
                AppendString(xmlDoc, DepositAdd, "ExchangeRate", deposit.ExchangeRate, 15, 8, job, ERROR_MSG_FORMAT);
            }

            // A null DepositLines list adds no line elements.
            deposit.DepositLines?.ForEach(delegate (DepositLine depositLine)
            {
                XmlElement DepositLineAdd = xmlDoc.CreateElement(addRq ? "DepositLineAdd" : "DepositLineMod");
                // On a modify, a null or empty TxnLineID is set to "-1". The assignment changes
                // the DepositLine itself, so the entity keeps "-1" after this call. On an add, the
                // existing value, possibly null, is passed through unchanged.
                depositLine.TxnLineID = (!addRq && String.IsNullOrEmpty(depositLine.TxnLineID)) ? "-1" : depositLine.TxnLineID;
                AppendString(xmlDoc, DepositLineAdd, "TxnLineID", depositLine.TxnLineID, 10, 1, job, ERROR_MSG_FORMAT);
                // When PaymentTxnID is present, the line carries only TxnLineID and PaymentTxnID.
                // The entity, account, memo, check, payment method, class and amount fields are
                // written only when it is null or empty.
                if (!String.IsNullOrEmpty(depositLine.PaymentTxnID))
                {
                    AppendStringWoCheck(xmlDoc, DepositLineAdd, "PaymentTxnID", depositLine.PaymentTxnID, 1, job, ERROR_MSG_FORMAT);
                }
                else
                {
                    AppendRef(xmlDoc, DepositLineAdd, "EntityRef", depositLine.Entity, 1, job, ERROR_MSG_FORMAT);
                    AppendRef(xmlDoc, DepositLineAdd, "AccountRef", depositLine.Account, 1, job, ERROR_MSG_FORMAT);
                    AppendString(xmlDoc, DepositLineAdd, "Memo", depositLine.Memo, 4095, 1, job, ERROR_MSG_FORMAT);

                    AppendString(xmlDoc, DepositLineAdd, "CheckNumber", depositLine.CheckNumber, 11, 1, job, ERROR_MSG_FORMAT);

                    AppendRef(xmlDoc, DepositLineAdd, "PaymentMethodRef", depositLine.PaymentMethod, 1, job, ERROR_MSG_FORMAT);

                    AppendRef(xmlDoc, DepositLineAdd, "ClassRef", depositLine.Class, 1, job, ERROR_MSG_FORMAT);
                    // A null Amount is passed as a null string through the null-conditional call,
                    // not as "0".
                    AppendAmount(xmlDoc, DepositLineAdd, "Amount", depositLine.Amount?.ToString(), 1, job, ERROR_MSG_FORMAT);
                }

                DepositAdd.AppendChild(DepositLineAdd);
            });

            LOG.Debug("XML complete for entity {0}", deposit.RefNumber);
            // Returns the outer request element holding the deposit and all its lines.
            return requestElement;

        }
    }
}
