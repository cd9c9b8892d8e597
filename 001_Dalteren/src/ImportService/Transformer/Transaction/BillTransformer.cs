/*
 * Turns a Bill entity into one bill add or modify request element: an outer BillAddRq or BillModRq
 * element that carries the entity's request ID and wraps a BillAdd or BillMod body. A null TxnID
 * selects add and any TxnID selects modify, and that one flag picks every element name, including
 * those of the expense, item and item group lines appended after the header fields. Job settings
 * decide whether the tax, vendor tax code and exchange-rate fields are written at all.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class BillTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(BillTransformer));
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // Passing any other QBEntity subtype makes this cast throw InvalidCastException.
            Bill bill = (Bill)qbEntity;

            // For example, a null TxnID gives BillAddRq with BillAdd, and any TxnID value gives
            // BillModRq with BillMod.
            bool addRq = bill.TxnID == null;

            LOG.Debug("Bill({0}, reqId={1}, isAdd:{2})", bill.RefNumber, bill.RequestId, addRq);

            // Both elements are created unattached, and only the outer one is returned, so the
            // caller must append it into the document itself.
            XmlElement TxnRq = xmlDoc.CreateElement(addRq ? "BillAddRq" : "BillModRq");
            TxnRq.SetAttribute("requestID", bill.RequestId);

            XmlElement BillAdd = xmlDoc.CreateElement(addRq ? "BillAdd" : "BillMod");
            TxnRq.AppendChild(BillAdd);

            // Children are appended in call order, so the sequence of these calls is the element
            // order in the output.
            AppendStringWoCheck(xmlDoc, BillAdd, "TxnID", bill.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, BillAdd, "EditSequence", bill.EditSequence, 1, job);
            AppendRef(xmlDoc, BillAdd, "VendorRef", bill.Vendor, 1, job);

            // The address element is always built but is attached only when IsQualifiedRef accepts
            // it.
            XmlElement VendorAddress = FieldAddrTransformer.BuildElement(job, xmlDoc, "VendorAddress", bill.VendorAddress);
            if (IsQualifiedRef(VendorAddress, 13, job))
            {
                BillAdd.AppendChild(VendorAddress);
            }
            AppendRef(xmlDoc, BillAdd, "APAccountRef", bill.APAccount, 2, job);
            AppendDate(xmlDoc, BillAdd, "TxnDate", bill.TxnDate, 1, job);
            AppendDate(xmlDoc, BillAdd, "DueDate", bill.DueDate, 1, job);
            // An add sends RefNumber only when the import setting takes transaction numbers from
            // the file, while a modify always sends it.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString(xmlDoc, BillAdd, "RefNumber", bill.RefNumber, 20, 1, job);
            AppendRef(xmlDoc, BillAdd, "TermsRef", bill.Terms, 1, job);
            AppendString(xmlDoc, BillAdd, "Memo", bill.Memo, 4095, 1, job);

            if (BuilderUtils.IsTaxInclusiveOn(job))
            {
                AppendStringWoCheck(xmlDoc, BillAdd, "IsTaxIncluded", bill.IsTaxIncluded, 6, job, "Sales Tax Code/Included");
            }
            if (BuilderUtils.IsUsingVendorTaxCode(job))
            {
                AppendRef(xmlDoc, BillAdd, "SalesTaxCodeRef", bill.SalesTaxCode, 6, job, "Sales Tax Code/Included");
            }
            if (BuilderUtils.IsMultiCurrencyOn(job))
            {
                AppendString(xmlDoc, BillAdd, "ExchangeRate", bill.ExchangeRate, 15, 8, job);
            }
            AppendStringWoCheck(xmlDoc, BillAdd, "LinkToTxnID", bill.LinkToTxnID, 1, job);

            // A null line list is skipped by the ?. operator, and expense lines always come before
            // item lines, which come before group lines.
            bill.ExpenseAccountLines?.ForEach(expenseAccountLine =>
            {
                string expenseAccountLineRef = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                var ExpAccountLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, expenseAccountLineRef, expenseAccountLine, addRq);
                BillAdd.AppendChild(ExpAccountLineElement);
            });

            bill.ExpenseItemLines?.ForEach(itemLine =>
            {
                // A line whose Item is a group gets the group element name. For example, isGroup
                // true on a modify gives ItemGroupLineMod, while a null Item falls back to
                // ItemLineAdd or ItemLineMod.
                string itemLineRef = (itemLine.Item != null && itemLine.Item.isGroup) ? 
                (addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod") : 
                (addRq ? "ItemLineAdd" : "ItemLineMod");
                var ItemLineElement = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, itemLineRef, itemLine, addRq);
                BillAdd.AppendChild(ItemLineElement);
            });

            bill.ExpenseItemGroupLines?.ForEach(itemGroupLine =>
            {
                // These group lines use the add or modify element name to match the request.
                var ItemGroupLineElement = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod", itemGroupLine);
                BillAdd.AppendChild(ItemGroupLineElement);
            });

            LOG.Debug("End Bill with RefNumber {0}", bill.RefNumber);
            return TxnRq;
        }
    }
}
