/*
 * Turns one card statement entity into a credit card charge or credit card credit request, in
 * either add or modify form. The entity type picks the prefix and the TxnID picks Add or Mod, and
 * the two are joined to form the request and inner element names. Both branches then write the
 * same fields in the same order and end with a single expense line, so the prefix alone tells the
 * two request kinds apart. The request element is returned unattached for the caller to insert.
 */
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;
using ImportService.Transformer.Field;
using ImportService.Helper;

namespace ImportService.Transformer.Transaction
{
    class CreditCardStatementTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardStatementTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            CreditCardStatement creditCardStatement = (CreditCardStatement)qbEntity;
            bool addRq = (null == creditCardStatement.TxnID);
            LOG.Debug("RefNumber: {}, RequestId: {}, Add: {}", creditCardStatement.RefNumber, creditCardStatement.RequestId, addRq);

            // Only an entity type of exactly CreditCardCharge gives the charge prefix. Every other
            // type falls through to the credit prefix.
            string RqPrefix = EntityType.CreditCardCharge == creditCardStatement.EntityType? "CreditCardCharge" : "CreditCardCredit";
            // A charge with no TxnID yields CreditCardChargeAddRq, and a credit with a TxnID
            // yields CreditCardCreditModRq.
            XmlElement rq = xmlDoc.CreateElement(addRq ? RqPrefix+"AddRq" : RqPrefix+"ModRq");
            rq.SetAttribute("requestID", creditCardStatement.RequestId);

            XmlElement BillAdd = xmlDoc.CreateElement(addRq ? RqPrefix+"Add" : RqPrefix+"Mod");
            rq.AppendChild(BillAdd);

            XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "TxnID", creditCardStatement.TxnID, 1, job);
            XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "EditSequence", creditCardStatement.EditSequence, 1, job);

            if ("CreditCardCharge"==RqPrefix)
            {
                XMLTransformer.AppendRef(xmlDoc, BillAdd, "AccountRef", creditCardStatement.CardAccount, 1, job);
                XMLTransformer.AppendRef(xmlDoc, BillAdd, "PayeeEntityRef", creditCardStatement.Payee, 1, job);
                XMLTransformer.AppendDate(xmlDoc, BillAdd, "TxnDate", creditCardStatement.TxnDate, 1, job);
                // RefNumber is always sent on modify. On add it is sent only when the import
                // setting applies transaction numbers from the file.
                if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq) 
                    XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "RefNumber", creditCardStatement.RefNumber, 1, job);
                XMLTransformer.AppendString(xmlDoc, BillAdd, "Memo", creditCardStatement.Memo, 4095, 1, job);
                if (BuilderUtils.IsTaxInclusiveOn(job))
                    XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "IsTaxIncluded", "false", 6, job, 7.1f);
                if (BuilderUtils.IsMultiCurrencyOn(job))
                    XMLTransformer.AppendNumber(xmlDoc, BillAdd, "ExchangeRate", creditCardStatement.ExchangeRate, 8, job);

                // A statement carries one ExpenseAccountLine rather than a list, so a single call
                // builds its line, named to match Add or Mod.
                string elementName = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                XmlElement expenseAccountLine = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, elementName, creditCardStatement.ExpenseAccountLine, (bool)addRq);
                BillAdd.AppendChild(expenseAccountLine);
            } else
            {
                // This branch repeats the charge branch field for field, so a field added to one
                // branch appears in only that request kind unless it is added to both.
                XMLTransformer.AppendRef(xmlDoc, BillAdd, "AccountRef", creditCardStatement.CardAccount, 1, job);
                XMLTransformer.AppendRef(xmlDoc, BillAdd, "PayeeEntityRef", creditCardStatement.Payee, 1, job);
                XMLTransformer.AppendDate(xmlDoc, BillAdd, "TxnDate", creditCardStatement.TxnDate, 1, job);
                if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq) 
                    XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "RefNumber", creditCardStatement.RefNumber, 1, job);
                XMLTransformer.AppendString(xmlDoc, BillAdd, "Memo", creditCardStatement.Memo, 4095, 1, job);
                if (BuilderUtils.IsTaxInclusiveOn(job))
                    XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "IsTaxIncluded", "false", 6, job, 7.1f);
                if (BuilderUtils.IsMultiCurrencyOn(job))
                    XMLTransformer.AppendNumber(xmlDoc, BillAdd, "ExchangeRate", creditCardStatement.ExchangeRate, 8, job);

                string elementName = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                XmlElement expenseAccountLine = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, elementName, creditCardStatement.ExpenseAccountLine, (bool)addRq);
                BillAdd.AppendChild(expenseAccountLine);
            }

            LOG.Debug("RefNumber: {} is built", creditCardStatement.RefNumber);
            return rq;
        }
    }
}
