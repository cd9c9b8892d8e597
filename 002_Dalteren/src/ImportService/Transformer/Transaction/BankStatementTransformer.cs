/*
 * Turns a bank statement entity into one Deposit or Check request element, building an Add request
 * when the entity has no TxnID and a Mod request otherwise. Deposits get header fields plus a
 * single deposit line, built inline from the payee, payment method, amount and optional expense
 * account line. Every other entity type gets check header fields and an expense line built by
 * FieldExpenseAccountLineTransformer. The inherited Append helpers write each field, and the
 * finished wrapper is returned without being attached to the document.
 */
using System.Xml;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.Helper;
using ImportService.Transformer.Field;

namespace ImportService.Transformer.Transaction
{
    class BankStatementTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(BankStatementTransformer));

        /// <summary>
        /// Casts qbEntity straight to BankStatement, so any other entity type throws
        /// InvalidCastException here; the result is a request wrapper holding one Add or Mod child.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Dalteren.PRIVERIO.BankStatement bankStatement = (Dalteren.PRIVERIO.BankStatement)qbEntity;

            // Only a null TxnID counts as new; an empty-string TxnID still produces a modify
            // request.
            bool addRq = bankStatement.TxnID == null;
            LOG.Debug("BuilderXml {0} requestId = {1} addRq = {2}", bankStatement.RefNumber, bankStatement.RequestId, addRq);

            // Every EntityType other than Deposit is sent as a Check.
            string serviceEntityName = bankStatement.EntityType == EntityType.Deposit ? "Deposit" : "Check";

            // The outer name is the entity name plus AddRq or ModRq; for example, a Deposit with
            // TxnID set gives DepositModRq wrapping DepositMod.
            XmlElement bankStatementRsElement = xmlDoc.CreateElement(addRq ? serviceEntityName + "AddRq" : serviceEntityName + "ModRq");
            bankStatementRsElement.SetAttribute("requestID", bankStatement.RequestId);

            XmlElement BankStatementAdd = xmlDoc.CreateElement(addRq ? serviceEntityName + "Add" : serviceEntityName + "Mod");
            bankStatementRsElement.AppendChild(BankStatementAdd);
            // For an add request, TxnID and EditSequence are normally null here, since addRq was
            // derived from TxnID.
            AppendStringWoCheck(xmlDoc, BankStatementAdd, "TxnID", bankStatement.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, BankStatementAdd, "EditSequence", bankStatement.EditSequence, 1, job);
            if (serviceEntityName == "Deposit")
            {
                AppendDate(xmlDoc, BankStatementAdd, "TxnDate", bankStatement.TxnDate, 1, job);
                AppendRef(xmlDoc, BankStatementAdd, "DepositToAccountRef", bankStatement.BankAccount, 1, job);
                AppendString(xmlDoc, BankStatementAdd, "Memo", bankStatement.Description, 4095, 1, job);
                AppendRef(xmlDoc, BankStatementAdd, "CurrencyRef", bankStatement.Currency, 8, job);
                if (BuilderUtils.IsMultiCurrencyOn(job)) AppendNumber(xmlDoc, BankStatementAdd, "ExchangeRate", bankStatement.ExchangeRate, 8, job);

                // The deposit carries exactly one line, named to match the request kind; fields
                // are appended to it first and it is attached at the end of the branch.
                XmlElement depositLineAdd = xmlDoc.CreateElement(addRq ? "DepositLineAdd" : "DepositLineMod");

                //Set -1 to an empty ExpenseAccountLine TxnLineId on modify, it is a required field
                if (bankStatement.ExpenseAccountLine != null)
                {
                    // This writes back into the entity, so the "-1" stays on ExpenseAccountLine
                    // after the call; for example, a modify with a null TxnLineID gets "-1", while
                    // an add keeps null.
                    bankStatement.ExpenseAccountLine.TxnLineID = (!addRq && string.IsNullOrEmpty(bankStatement.ExpenseAccountLine.TxnLineID)) ? "-1" : bankStatement.ExpenseAccountLine.TxnLineID;
                    AppendString(xmlDoc, depositLineAdd, "TxnLineID", bankStatement.ExpenseAccountLine.TxnLineID, 10, 1, job);
                }

                AppendRef(xmlDoc, depositLineAdd, "EntityRef", bankStatement.Payee, 1, job);

                // Account, memo and class come only from the optional expense account line;
                // without it the line holds payee, check number, payment method and amount.
                if (bankStatement.ExpenseAccountLine != null)
                {
                    AppendRef(xmlDoc, depositLineAdd, "AccountRef", bankStatement.ExpenseAccountLine.ExpenseAccount, 1, job);
                    AppendString(xmlDoc, depositLineAdd, "Memo", bankStatement.ExpenseAccountLine.Memo, 4095, 1, job);
                }
                AppendString(xmlDoc, depositLineAdd, "CheckNum", bankStatement.CheckNumber, 11, 1, job);
                AppendRef(xmlDoc, depositLineAdd, "PaymentMethodRef", bankStatement.PaymentMethod, 1, job);
                if (bankStatement.ExpenseAccountLine != null) AppendRef(xmlDoc, depositLineAdd, "ClassRef", bankStatement.ExpenseAccountLine.Class, 1, job);
                // A null Amount is passed as an empty string rather than being formatted.
                AppendAmount(xmlDoc, depositLineAdd, "Amount", bankStatement.Amount != null ? bankStatement.Amount.ToString() : "", 1, job);

                BankStatementAdd.AppendChild(depositLineAdd);
            }
            else
            {
                AppendRef(xmlDoc, BankStatementAdd, "AccountRef", bankStatement.BankAccount, 2, job);
                AppendRef(xmlDoc, BankStatementAdd, "PayeeEntityRef", bankStatement.Payee, 1, job);
                // RefNumber is always sent on modify, but on add only when the import setting says
                // to take transaction numbers from the file.
                if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                    AppendStringWoCheck(xmlDoc, BankStatementAdd, "RefNumber", bankStatement.RefNumber, 1, job);
                AppendDate(xmlDoc, BankStatementAdd, "TxnDate", bankStatement.TxnDate, 1, job);
                AppendString(xmlDoc, BankStatementAdd, "Memo", bankStatement.Description, 4095, 1, job);
                AppendStringWoCheck(xmlDoc, BankStatementAdd, "IsToBePrinted", bankStatement.IsToBePrinted, 1, job);
                // When tax-inclusive is on, IsTaxIncluded is always sent as "false", whatever the
                // entity holds.
                if (BuilderUtils.IsTaxInclusiveOn(job)) AppendStringWoCheck(xmlDoc, BankStatementAdd, "IsTaxIncluded", "false", 6, job);
                if (BuilderUtils.IsMultiCurrencyOn(job)) AppendNumber(xmlDoc, BankStatementAdd, "ExchangeRate", bankStatement.ExchangeRate, 8, job);
                // The line element name depends only on addRq; the field transformer also receives
                // addRq and the possibly null ExpenseAccountLine.
                string expenseName = addRq ? "XXXXXX" : "YYYYYY";
                XmlElement ExpenseAccountLineAdd = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, expenseName, bankStatement.ExpenseAccountLine, addRq);

                BankStatementAdd.AppendChild(ExpenseAccountLineAdd);
            }

            LOG.Debug("BuilderXml {0} DONE", bankStatement.RefNumber);
            return bankStatementRsElement;
        }
    }
}
