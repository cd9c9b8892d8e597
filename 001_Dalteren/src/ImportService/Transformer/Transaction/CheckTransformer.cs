/*
 * Turns one imported check into a request element, choosing the add or modify form by whether the
 * check already has a TxnID. The request node carries the check's RequestId and wraps one inner
 * element. That inner element gets the header fields, then tax and currency fields that depend on
 * job settings, then expense, item and group lines, each built by its own line transformer. The
 * node is created by xmlDoc but never inserted into it, so the caller must attach it.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;
using ImportService.Transformer.Field;
using static ImportService.Helper.BuilderUtils;
using System.Windows;

namespace ImportService.Transformer.Transaction {
    class CheckTransformer : XMLTransformer {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CheckTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity) {
            Check check = (Check)qbEntity;
            // A null TxnID means a new check, so every tag below uses its Add variant; any other
            // TxnID selects Mod. For example, TxnID null gives CheckAddRq, CheckAdd and
            // ExpenseLineAdd.
            bool addRq = (check.TxnID == null);
            LOG.Debug("row.id: {0}, requestId: {1}, addRequest: {2}", check.RefNumber, check.RequestId, addRq);

            XmlElement RqNode = xmlDoc.CreateElement(addRq ? QB.R.CheckAddRq : QB.R.CheckModRq);
            RqNode.SetAttribute(QB.R.requestID, check.RequestId);

            // Despite its name, CheckAdd holds the CheckMod element on modify requests. Children
            // appear in the order appended here, so moving a call reorders the output.
            XmlElement CheckAdd = xmlDoc.CreateElement(addRq ? QB.R.CheckAdd : QB.R.CheckMod);
            RqNode.AppendChild(CheckAdd);

            AppendStringWoCheck(xmlDoc, CheckAdd, QB.F.TxnID, check.TxnID);
            AppendStringWoCheck(xmlDoc, CheckAdd, QB.F.EditSequence, check.EditSequence);
            AppendRef(xmlDoc, CheckAdd, QB.F.AccountRef, check.Account);
            AppendRef(xmlDoc, CheckAdd, QB.F.PayeeEntityRef, check.Payee);
            // RefNumber is written only when the setting takes numbers from the file, even on
            // modify requests, unlike the other two transaction builders.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile) {
                AppendString(xmlDoc, CheckAdd, QB.F.RefNumber, check.RefNumber, 11);
            }
            AppendDate(xmlDoc, CheckAdd, QB.F.TxnDate, check.TxnDate);
            AppendString(xmlDoc, CheckAdd, QB.F.Memo, check.Memo, QBL.Memo);

            XmlElement addressElement = FieldAddrTransformer.BuildElement(job, xmlDoc, QB.F.Address, check.Address);
            // The built address is attached only when IsQualifiedRef accepts it.
            if (IsQualifiedRef(addressElement)) {
                CheckAdd.AppendChild(addressElement);
            }

            AppendStringWoCheck(xmlDoc, CheckAdd, QB.F.IsToBePrinted, check.IsToBePrinted);
            if (IsTaxInclusiveOn(job)) AppendStringWoCheck(xmlDoc, CheckAdd, QB.F.IsTaxIncluded, check.IsTaxIncluded);
            if (IsUsingVendorTaxCode(job)) {
                AppendRef(xmlDoc, CheckAdd, QB.F.SalesTaxCodeRef, check.SalesTaxCode);
            }
            if (IsMultiCurrencyOn(job)) {
                AppendString(xmlDoc, CheckAdd, QB.F.ExchangeRate, check.ExchangeRate, QBL.Rate);
            }

            // Null line lists are skipped by the null-conditional call, and lines are appended in
            // list order.
            check.ExpenseAccountLines?.ForEach(expenseAccountLine => {
                string opType = (addRq ? QB.F.ExpenseLineAdd : QB.F.ExpenseLineMod);
                XmlElement elem = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, opType, expenseAccountLine, addRq);
                CheckAdd.AppendChild(elem);
            });

            check.ExpenseItemLines?.ForEach(itemLine => {
                // An item line whose item is a group gets the ItemGroupLine tag but is still built
                // by the item line transformer; a null item falls back to the plain ItemLine tag.
                string opType = (itemLine.Item != null && itemLine.Item.isGroup ?
                    (addRq ? QB.F.ItemGroupLineAdd : QB.F.ItemGroupLineMod) :
                    (addRq ? QB.F.ItemLineAdd : QB.F.ItemLineMod));
                XmlElement elem = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, opType, itemLine, addRq);
                CheckAdd.AppendChild(elem);
            });

            check.ExpenseItemGroupLines?.ForEach(itemGroupLine => {
                // Group lines take the Add or Mod tag to match the request.
                XmlElement elem = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? QB.F.ItemGroupLineAdd : QB.F.ItemGroupLineMod, itemGroupLine);
                CheckAdd.AppendChild(elem);
            });

            LOG.Debug("Completed row.id: {0}", check.RefNumber);

            return RqNode;
        }
    }
}
