/*
 * Builds one XML request element for a bank-statement entry, choosing between a deposit and a
 * check request and between an add and a modify form. Whether TxnID is null decides add or modify,
 * and the entity type decides deposit or check. The outer request element carries the RequestId
 * attribute and wraps a single Add or Mod body. A deposit body gets header fields plus one deposit
 * line built inline. A check body gets header fields plus an expense line built by
 * FieldExpenseAccountLineTransformer. The result is created from xmlDoc but is not inserted into
 * it.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;
using ImportService.Helper;
using ImportService.Transformer.Field;
using System.Runtime.CompilerServices;

namespace ImportService.Transformer.Transaction
{
    class BankStatementTransformer: XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BankStatementTransformer));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            BankStatement bankStatement = (BankStatement)qbEntity;
            // Only a null TxnID means add, so an empty-string TxnID still produces a Mod request.
            var addRq = bankStatement.TxnID == null;
            LOG.Debug("BankStatement Number [{0}] RequestId [{1}] AddRq [{2}] building query ...", bankStatement.RefNumber, bankStatement.RequestId, addRq);
            // Any entity type other than Deposit is treated as a check, so for example a modified
            // deposit yields DepositModRq wrapping DepositMod.
            var initString = (bankStatement.EntityType == EntityType.Deposit ? "Deposit" : "Check");
                XmlElement TxnElement = xmlDoc.CreateElement(addRq ? initString + "AddRq" : initString + "ModRq");
            TxnElement.SetAttribute("requestID", bankStatement.RequestId);
            
            XmlElement MainQueryElement = xmlDoc.CreateElement(addRq ? initString + "Add" : initString + "Mod");
            TxnElement.AppendChild(MainQueryElement);
            // Elements are appended in call order, so TxnID and EditSequence always come first in
            // the body, in both add and modify requests.
            AppendStringWoCheck(xmlDoc, MainQueryElement, "TxnID", bankStatement.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, MainQueryElement, "EditSequence", bankStatement.EditSequence, 1, job);

            if (initString == "Deposit")
            {
                AppendDate(xmlDoc, MainQueryElement, "TxnDate", bankStatement.TxnDate, 1, job);
                AppendRef(xmlDoc, MainQueryElement, "DepositToAccountRef", bankStatement.BankAccount, 1, job);
                AppendString(xmlDoc, MainQueryElement, "Memo", bankStatement.Description, 4095, 1, job);
                AppendRef(xmlDoc, MainQueryElement, "CurrencyRef", bankStatement.Currency, 8, job);
                if (BuilderUtils.IsMultiCurrencyOn(job))
                    AppendNumber(xmlDoc, MainQueryElement, "ExchangeRate", bankStatement.ExchangeRate, 8, job);
                // The line element is filled first and attached to the body only after its last
                // field, as the body's final child.
                XmlElement DepositLineElement = xmlDoc.CreateElement(addRq ? "DepositLineAdd" : "DepositLineMod");
                if (bankStatement.ExpenseAccountLine != null)
                {
                    // On modify, a null or empty line ID is replaced with "-1" before it is
                    // written, and the entity itself is changed. On add, the value passes through
                    // unchanged.
                    bankStatement.ExpenseAccountLine.TxnLineID = (!addRq && string.IsNullOrEmpty(bankStatement.ExpenseAccountLine.TxnLineID)) ? "-1" : bankStatement.ExpenseAccountLine.TxnLineID;
                    AppendString(xmlDoc, DepositLineElement, "TxnLineID", bankStatement.ExpenseAccountLine.TxnLineID, 10, 1, job);
                }
                // Payee, check number, payment method and amount are written whether or not an
                // expense line exists. The null checks only leave out the account, memo, line ID
                // and class fields.
                AppendRef(xmlDoc, DepositLineElement, "EntityRef", bankStatement.Payee, 1, job);
                if (bankStatement.ExpenseAccountLine != null)
                {
                    AppendRef(xmlDoc, DepositLineElement, "AccountRef", bankStatement.ExpenseAccountLine.ExpenseAccount, 1, job);
                    AppendString(xmlDoc, DepositLineElement, "Memo", bankStatement.ExpenseAccountLine.Memo, 4095, 1, job);
                }
                AppendString(xmlDoc, DepositLineElement, "CheckNum", bankStatement.CheckNumber, 11, 1, job);
                AppendRef(xmlDoc, DepositLineElement, "PaymentMethodRef", bankStatement.PaymentMethod, 1, job);
                if (bankStatement.ExpenseAccountLine != null)
                {
                    AppendRef(xmlDoc, DepositLineElement, "ClassRef", bankStatement.ExpenseAccountLine.Class, 1, job);
                }
                // A null Amount is passed on as an empty string rather than null.
                AppendAmount(xmlDoc, DepositLineElement, "Amount", bankStatement.Amount != null ? bankStatement.Amount.ToString() : string.Empty, 1, job);
                MainQueryElement.AppendChild(DepositLineElement);
            }
            else
            {
                AppendRef(xmlDoc, MainQueryElement, "AccountRef", bankStatement.BankAccount, 2, job);
                AppendRef(xmlDoc, MainQueryElement, "PayeeEntityRef", bankStatement.Payee, 1, job);
                // RefNumber is always written on modify, but on add only when the import setting
                // ApplyTxnNoFromFile is set.
                if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                {
                    AppendStringWoCheck(xmlDoc, MainQueryElement, "RefNumber", bankStatement.RefNumber, 1, job);
                }
                AppendDate(xmlDoc, MainQueryElement, "TxnDate", bankStatement.TxnDate, 1, job);
                AppendString(xmlDoc, MainQueryElement, "Memo", bankStatement.Description, 4095, 1, job);
                AppendStringWoCheck(xmlDoc, MainQueryElement, "IsToBePrinted", bankStatement.IsToBePrinted, 1, job);
                // When tax-inclusive handling is on, the inclusion type is always the literal
                // "Inclusive", with an extra trailing argument passed to the helper.
                if (BuilderUtils.IsTaxInclusiveOn(job))
                    AppendStringWoCheck(xmlDoc, MainQueryElement, "TxnTaxDetailInclusionType", "Inclusive", 6, job, "TaxInclusiveEditions");
                if (BuilderUtils.IsMultiCurrencyOn(job))
                    AppendNumber(xmlDoc, MainQueryElement, "ExchangeRate", bankStatement.ExchangeRate, 8, job);
                string initStringExpenseAccountLine = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                // The line tag name and the add flag are both handed to the field transformer, and
                // its element becomes the last child of the check body.
                XmlElement ExpenseAccountLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, initStringExpenseAccountLine, bankStatement.ExpenseAccountLine, addRq);
                MainQueryElement.AppendChild(ExpenseAccountLineElement);
            }
            LOG.Debug("BankStatement Number [{0}] query successfully built !! ", bankStatement.RefNumber);
            return TxnElement;
        }
    }
}
