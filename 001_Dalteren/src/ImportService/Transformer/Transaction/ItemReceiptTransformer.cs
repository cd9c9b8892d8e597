/*
 * Builds the add or modify request element for one item receipt, following the check builder's
 * pattern. A null TxnID selects Add tags, and the RequestId goes on the outer node. The inner
 * element then receives the vendor, account, date, number and memo fields, then tax and currency
 * fields gated by job settings, then the receipt link, and finally expense, item and group lines.
 * The returned node is created by xmlDoc but left unattached for the caller.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;
using ImportService.Transformer.Field;
using static ImportService.Helper.BuilderUtils;

namespace ImportService.Transformer.Transaction {
    class ItemReceiptTransformer : XMLTransformer {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemReceiptTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity) {
            ItemReceipt itemReceipt = (ItemReceipt)qbEntity;
            bool addRq = (itemReceipt.TxnID == null);

            LOG.Debug("row.id: {0}, requestId: {1}, addRequest: {2}", itemReceipt.RefNumber, itemReceipt.RequestId, addRq);

            XmlElement RqNode = xmlDoc.CreateElement(addRq ? QB.R.ItemReceiptAddRq : QB.R.ItemReceiptModRq);
            RqNode.SetAttribute(QB.R.requestID, itemReceipt.RequestId);

            XmlElement ItemReceiptAdd = xmlDoc.CreateElement(addRq ? QB.R.ItemReceiptAdd : QB.R.ItemReceiptMod);
            RqNode.AppendChild(ItemReceiptAdd);

            AppendStringWoCheck(xmlDoc, ItemReceiptAdd, QB.F.TxnID, itemReceipt.TxnID);
            AppendStringWoCheck(xmlDoc, ItemReceiptAdd, QB.F.EditSequence, itemReceipt.EditSequence);

            AppendRef(xmlDoc, ItemReceiptAdd, QB.F.VendorRef, itemReceipt.Vendor);
            AppendRef(xmlDoc, ItemReceiptAdd, QB.F.APAccountRef, itemReceipt.APAccount);
            AppendDate(xmlDoc, ItemReceiptAdd, QB.F.TxnDate, itemReceipt.TxnDate);
            // Modify requests always carry RefNumber, while add requests carry it only when the
            // setting takes numbers from the file. For example, addRq false with the setting off
            // still writes RefNumber, but addRq true with it off omits it.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq) {
                AppendString(xmlDoc, ItemReceiptAdd, QB.F.RefNumber, itemReceipt.RefNumber, 20);
            }
            AppendString(xmlDoc, ItemReceiptAdd, QB.F.Memo, itemReceipt.Memo, QBL.Memo);

            // These three blocks each depend on a job-level helper, so the same receipt can yield
            // different XML under different job settings.
            if (IsTaxInclusiveOn(job)) AppendStringWoCheck(xmlDoc, ItemReceiptAdd, QB.F.IsTaxIncluded, itemReceipt.IsTaxIncluded);
            if (IsUsingVendorTaxCode(job)) {
                AppendRef(xmlDoc, ItemReceiptAdd, QB.F.SalesTaxCodeRef, itemReceipt.SalesTaxCode);
            }
            if (IsMultiCurrencyOn(job)) {
                AppendString(xmlDoc, ItemReceiptAdd, QB.F.ExchangeRate, itemReceipt.ExchangeRate, QBL.Rate);
            }

           // LinkToTxnID is placed after the currency field and before any lines, in both add and
           // modify forms.
           AppendStringWoCheck(xmlDoc, ItemReceiptAdd, QB.F.LinkToTxnID, itemReceipt.LinkToTxnID);

            itemReceipt.ExpenseAccountLines?.ForEach(expenseAccountLine => {
                string opType = (addRq ? QB.F.ExpenseLineAdd : QB.F.ExpenseLineMod);
                XmlElement elem = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, opType, expenseAccountLine, addRq);
                ItemReceiptAdd.AppendChild(elem);
            });

            itemReceipt.ExpenseItemLines?.ForEach(itemLine => {
                // A group item switches the tag to ItemGroupLine but still goes through the item
                // line transformer. A line with no item keeps the plain ItemLine tag.
                string opType = (itemLine.Item != null && itemLine.Item.isGroup ? 
                    (addRq ? QB.F.ItemGroupLineAdd : QB.F.ItemGroupLineMod) :
                    (addRq ? QB.F.ItemLineAdd : QB.F.ItemLineMod));
                XmlElement elem = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, opType, itemLine, addRq);
                ItemReceiptAdd.AppendChild(elem);
            });

            // Explicit group lines use the sales group line transformer and come after all expense
            // and item lines.
            itemReceipt.ExpenseItemGroupLines?.ForEach(itemGroupLine => {
                // Group lines take the Add or Mod tag to match the request.
                XmlElement elem = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? QB.F.ItemGroupLineAdd : QB.F.ItemGroupLineMod, itemGroupLine);
                ItemReceiptAdd.AppendChild(elem);
            });
            LOG.Debug("Completed row.id: {0}", itemReceipt.RefNumber);

            return RqNode;
        }
    }
}
