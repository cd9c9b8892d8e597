/*
 * Builds a credit card charge or credit card credit request, as an add or a modify, from one
 * CreditCardStatement entity. The entity's EntityType picks the element prefix and a null TxnID
 * picks add over modify. For example, a charge with an existing TxnID yields CreditCardChargeModRq
 * around CreditCardChargeMod. The header fields, the optional tax and currency fields and a single
 * expense line are then appended under the inner element, and the outer element is returned
 * unattached.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class CreditCardStatementTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardStatementTransformer));
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            CreditCardStatement creditCardStatement = (CreditCardStatement)qbEntity;

            bool addRq = creditCardStatement.TxnID == null;

            LOG.Debug("CreditCardStatement({0}, reqId={1}, isAdd:{2})", creditCardStatement.RefNumber, creditCardStatement.RequestId, addRq);

            // Every EntityType other than CreditCardCharge falls through to CreditCardCredit, so
            // any other type still produces a credit request.
            string request = (creditCardStatement.EntityType == EntityType.CreditCardCharge) ? "CreditCardCharge" : "CreditCardCredit";
            XmlElement TxnRq = xmlDoc.CreateElement(addRq ? request + "AddRq" : request + "ModRq");
            TxnRq.SetAttribute("requestID", creditCardStatement.RequestId);
            XmlElement TxnAdd = xmlDoc.CreateElement(addRq ? request + "Add" : request + "Mod");
            TxnRq.AppendChild(TxnAdd);

            AppendStringWoCheck(xmlDoc, TxnAdd, "TxnID", creditCardStatement.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, TxnAdd, "EditSequence", creditCardStatement.EditSequence, 1, job);
            // The branch tests the derived prefix, so it follows the same EntityType check made
            // above.
            if (request == "CreditCardCharge")
            {
                AppendRef(xmlDoc, TxnAdd, "AccountRef", creditCardStatement.CardAccount, 1, job);
                AppendRef(xmlDoc, TxnAdd, "PayeeEntityRef", creditCardStatement.Payee, 1, job);
                AppendDate(xmlDoc, TxnAdd, "TxnDate", creditCardStatement.TxnDate, 1, job);
                // RefNumber follows the same rule as elsewhere: it is always sent on a modify, and
                // on an add only when ApplyTxnNoFromFile is set.
                if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                    AppendStringWoCheck(xmlDoc, TxnAdd, "RefNumber", creditCardStatement.RefNumber, 1, job);
                AppendString(xmlDoc, TxnAdd, "Memo", creditCardStatement.Memo, 4095, 1, job);
                if (BuilderUtils.IsTaxInclusiveOn(job))
                {
                    // Whenever tax-inclusive mode is on, IsTaxIncluded is sent as the fixed string
                    // false rather than taken from the entity.
                    AppendStringWoCheck(xmlDoc, TxnAdd, "IsTaxIncluded", "false", 6, job, "Sales Tax Code/Included");
                }
                if (BuilderUtils.IsMultiCurrencyOn(job))
                {
                    AppendNumber(xmlDoc, TxnAdd, "ExchangeRate", creditCardStatement.ExchangeRate, 8, job);
                }

                // Only one expense line is emitted, and it comes after all header fields. It is
                // named ExpenseLineAdd or ExpenseLineMod to match the request kind.
                string ItemLine = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                var ItemLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, ItemLine, creditCardStatement.ExpenseAccountLine, addRq);
                TxnAdd.AppendChild(ItemLineElement);
            }
            else //CreditCardCredit
            {
                // The credit branch writes the same fields in the same order as the charge branch.
                // Only the element names built from request differ.
                AppendRef(xmlDoc, TxnAdd, "AccountRef", creditCardStatement.CardAccount, 1, job);
                AppendRef(xmlDoc, TxnAdd, "PayeeEntityRef", creditCardStatement.Payee, 1, job);
                AppendDate(xmlDoc, TxnAdd, "TxnDate", creditCardStatement.TxnDate, 1, job);
                if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                    AppendStringWoCheck(xmlDoc, TxnAdd, "RefNumber", creditCardStatement.RefNumber, 1, job);
                AppendString(xmlDoc, TxnAdd, "Memo", creditCardStatement.Memo, 4095, 1, job);
                if (BuilderUtils.IsTaxInclusiveOn(job))
                {
                    AppendStringWoCheck(xmlDoc, TxnAdd, "IsTaxIncluded", "false", 6, job, "Sales Tax Code/Included");
                }
                if (BuilderUtils.IsMultiCurrencyOn(job))
                {
                    AppendNumber(xmlDoc, TxnAdd, "ExchangeRate", creditCardStatement.ExchangeRate, 8, job);
                }

                string ItemLine = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                var ItemLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, ItemLine, creditCardStatement.ExpenseAccountLine, addRq);
                TxnAdd.AppendChild(ItemLineElement);
            }
            LOG.Debug("End CreditCardStatement with RefNumber {0}", creditCardStatement.RefNumber);
            return TxnRq;
        }
    }
}
