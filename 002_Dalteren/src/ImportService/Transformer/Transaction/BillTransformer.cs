/*
 * Turns one imported bill entity into a bill add or modify request element for the accounting XML.
 * Whether the entity has a TxnID decides which. That choice also sets the element names, whether
 * RefNumber is written, and whether each line element is named Add or Mod. Header fields go
 * through the shared XMLTransformer helpers. The vendor address and the line items are built by
 * the field transformers and appended in a fixed order: expense account lines, then item lines,
 * then group lines. The returned request element is created by xmlDoc but not inserted into it, so
 * the caller must attach it.
 */
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;
using ImportService.Transformer.Field;
using ImportService.Helper;

namespace ImportService.Transformer.Transaction
{
    class BillTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BillTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Bill bill = (Bill)qbEntity;
            // A bill with no TxnID becomes an add request; any non-null TxnID makes it a modify
            // request.
            bool addRq = (null == bill.TxnID);
            LOG.Debug("RefNumber: {}, RequestId: {}, Add: {}", bill.RefNumber, bill.RequestId, addRq);
            XmlElement rq = xmlDoc.CreateElement(addRq ? "BillAddRq" : "BillModRq");
            rq.SetAttribute("requestID", bill.RequestId);
            // The variable is named BillAdd even when the element is BillMod, and every later
            // field and line is attached to it.
            XmlElement BillAdd = xmlDoc.CreateElement(addRq ? "BillAdd" : "BillMod");
            rq.AppendChild(BillAdd);

            XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "TxnID", bill.TxnID, 1, job);
            XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "EditSequence", bill.EditSequence, 1, job);
            XMLTransformer.AppendRef(xmlDoc, BillAdd, "VendorRef", bill.Vendor, 1, job);
            // The address is built first and attached only when IsQualifiedRef accepts it, so a
            // rejected address leaves no VendorAddr element.
            XmlElement VendorAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, "VendorAddr", bill.VendorAddress);
            if (IsQualifiedRef(VendorAddr, 13, job))
                BillAdd.AppendChild(VendorAddr);
            XMLTransformer.AppendRef(xmlDoc, BillAdd, "APAccountRef", bill.APAccount, 2, job);
            XMLTransformer.AppendDate(xmlDoc, BillAdd, "TxnDate", bill.TxnDate, 1, job);
            XMLTransformer.AppendDate(xmlDoc, BillAdd, "DueDate", bill.DueDate, 1, job);
            // RefNumber is always sent on a modify request. On an add request it is sent only when
            // the import setting applies transaction numbers from the file.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                XMLTransformer.AppendString(xmlDoc, BillAdd, "RefNumber", bill.RefNumber, 20, 1, job);
            XMLTransformer.AppendRef(xmlDoc, BillAdd, "TermsRef", bill.Terms, 1, job);
            XMLTransformer.AppendString(xmlDoc, BillAdd, "Memo", bill.Memo, 4095, 1, job);

            // These three blocks add optional elements only when BuilderUtils reports that
            // tax-inclusive pricing, vendor tax codes or multiple currencies are on for the job.
            if (BuilderUtils.IsTaxInclusiveOn(job))
                XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "IsTaxIncluded", bill.IsTaxIncluded, 6, job, 7.1f);

            if (BuilderUtils.IsUsingVendorTaxCode(job))
                XMLTransformer.AppendRef(xmlDoc, BillAdd, "SalesTaxCodeRef", bill.SalesTaxCode, 6, job, 7.1f);

            if (BuilderUtils.IsMultiCurrencyOn(job))
                XMLTransformer.AppendString(xmlDoc, BillAdd, "ExchangeRate", bill.ExchangeRate, 15, 8, job);

            XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "LinkToTxnID", bill.LinkToTxnID, 1, job);

            // A null ExpenseAccountLines list writes no expense lines. Each present line becomes
            // ExpenseLineAdd or ExpenseLineMod, and addRq is passed on so the line transformer
            // builds the matching form.
            if(addRq)
                bill.ExpenseAccountLines?.ForEach(expenseAccountLine => {
                    XmlElement expenseAccountLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, "ExpenseLineAdd", expenseAccountLine, addRq);
                    BillAdd.AppendChild(expenseAccountLineElement);
                });
            else
                bill.ExpenseAccountLines?.ForEach(expenseAccountLine => {
                    XmlElement expenseAccountLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, "ExpenseLineMod", expenseAccountLine, addRq);
                    BillAdd.AppendChild(expenseAccountLineElement);
                });

            if (addRq)
                bill.ExpenseItemLines?.ForEach(itemLine => {
                    // A line whose Item is null or not a group is written as ItemLineAdd; only a
                    // group item switches the name to ItemGroupLineAdd.
                    string elementName = null != itemLine.Item && itemLine.Item.isGroup ? "ItemGroupLineAdd" : "ItemLineAdd";
                    XmlElement elItemLine = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, elementName, itemLine, addRq);
                    BillAdd.AppendChild(elItemLine);
                });
            else
                bill.ExpenseItemLines?.ForEach(itemLine => {
                    string elementName = null != itemLine.Item && itemLine.Item.isGroup ? "ItemGroupLineMod" : "ItemLineMod";
                    XmlElement elItemLine = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, elementName, itemLine, addRq);
                    BillAdd.AppendChild(elItemLine);
                });

            // Group lines are written as ItemGroupLineAdd or ItemGroupLineMod to match the request.
            bill.ExpenseItemGroupLines?.ForEach(itemGroupLine => {
                XmlElement eItemGroupLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod", itemGroupLine);
                BillAdd.AppendChild(eItemGroupLine);
            });

            LOG.Debug("RefNumber: {} is built", bill.RefNumber);
            return rq;
        }
    }
}
