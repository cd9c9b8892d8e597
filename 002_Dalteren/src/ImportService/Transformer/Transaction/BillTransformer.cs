using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;
using ImportService.Transformer.Field;
using ImportService.Helper;

namespace ImportService.Transformer.Transaction
{
    /// <summary>
    /// Builds one bill add or modify request element for the accounting product's XML interface,
    /// choosing add when the entity has no TxnID.
    /// </summary>
    class BillTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BillTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Bill quickBookEntity = (Bill)qbEntity;
            // A null TxnID means the bill is new; any TxnID, even an empty string, produces a
            // modify request.
            bool addRq = (null == quickBookEntity.TxnID);
            LOG.Debug("RefNumber: {}, RequestId: {}, Add: {}", quickBookEntity.RefNumber, quickBookEntity.RequestId, addRq);
            XmlElement rq = xmlDoc.CreateElement(addRq ? "BillAddRq" : "BillModRq");
            rq.SetAttribute("requestID", quickBookEntity.RequestId);
            XmlElement BillAdd = xmlDoc.CreateElement(addRq ? "BillAdd" : "BillMod");
            rq.AppendChild(BillAdd);

            // TxnID and EditSequence are passed as they are for both request kinds, so an add
            // request gets them only when they carry values.
            XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "TxnID", quickBookEntity.TxnID, 1, job);
            XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "EditSequence", quickBookEntity.EditSequence, 1, job);
            XMLTransformer.AppendRef(xmlDoc, BillAdd, "VendorRef", quickBookEntity.Vendor, 1, job);
            XmlElement VendorAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, "VendorAddr", quickBookEntity.VendorAddress);
            // The vendor address element is appended only when IsQualifiedRef accepts it for level
            // 13.
            if (IsQualifiedRef(VendorAddr, 13, job))
                BillAdd.AppendChild(VendorAddr);
            XMLTransformer.AppendRef(xmlDoc, BillAdd, "APAccountRef", quickBookEntity.APAccount, 2, job);
            XMLTransformer.AppendDate(xmlDoc, BillAdd, "TxnDate", quickBookEntity.TxnDate, 1, job);
            XMLTransformer.AppendDate(xmlDoc, BillAdd, "DueDate", quickBookEntity.DueDate, 1, job);
            // On add, RefNumber is sent only if the import setting applies numbers from the file;
            // on modify it is always passed so the existing number is kept.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                XMLTransformer.AppendString(xmlDoc, BillAdd, "RefNumber", quickBookEntity.RefNumber, 20, 1, job);
            XMLTransformer.AppendRef(xmlDoc, BillAdd, "TermsRef", quickBookEntity.Terms, 1, job);
            XMLTransformer.AppendString(xmlDoc, BillAdd, "Memo", quickBookEntity.Memo, 4095, 1, job);

            // Tax-inclusive and vendor tax code fields are gated both by company settings and by
            // the 7.1 version argument.
            if (BuilderUtils.IsTaxInclusiveOn(job))
                XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "IsTaxIncluded", quickBookEntity.IsTaxIncluded, 6, job, 7.1f);

            if (BuilderUtils.IsUsingVendorTaxCode(job))
                XMLTransformer.AppendRef(xmlDoc, BillAdd, "SalesTaxCodeRef", quickBookEntity.SalesTaxCode, 6, job, 7.1f);

            if (BuilderUtils.IsMultiCurrencyOn(job))
                XMLTransformer.AppendString(xmlDoc, BillAdd, "ExchangeRate", quickBookEntity.ExchangeRate, 15, 8, job);

            XMLTransformer.AppendStringWoCheck(xmlDoc, BillAdd, "LinkToTxnID", quickBookEntity.LinkToTxnID, 1, job);

            // Add and modify branches differ only in the line element names, ExpenseLineAdd versus
            // ExpenseLineMod, and the flag passed down. A null line list adds nothing.
            if(addRq)
                quickBookEntity.ExpenseAccountLines?.ForEach(expenseAccountLine => {
                    XmlElement expenseAccountLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, "ExpenseLineAdd", expenseAccountLine, addRq);
                    BillAdd.AppendChild(expenseAccountLineElement);
                });
            else
                quickBookEntity.ExpenseAccountLines?.ForEach(expenseAccountLine => {
                    XmlElement expenseAccountLineElement = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, "ExpenseLineMod", expenseAccountLine, addRq);
                    BillAdd.AppendChild(expenseAccountLineElement);
                });

            if (addRq)
                quickBookEntity.ExpenseItemLines?.ForEach(itemLine => {
                    // A line whose item is a group becomes a group line element; a line with a
                    // null item is treated as a plain item line.
                    string elementName = null != itemLine.Item && itemLine.Item.isGroup ? "ItemGroupLineAdd" : "ItemLineAdd";
                    XmlElement elItemLine = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, elementName, itemLine, addRq);
                    BillAdd.AppendChild(elItemLine);
                });
            else
                quickBookEntity.ExpenseItemLines?.ForEach(itemLine => {
                    string elementName = null != itemLine.Item && itemLine.Item.isGroup ? "ItemGroupLineMod" : "ItemLineMod";
                    XmlElement elItemLine = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, elementName, itemLine, addRq);
                    BillAdd.AppendChild(elItemLine);
                });

            // Group lines are written as ItemGroupLineAdd or ItemGroupLineMod to match the request.
            quickBookEntity.ExpenseItemGroupLines?.ForEach(itemGroupLine => {
                XmlElement eItemGroupLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod", itemGroupLine);
                BillAdd.AppendChild(eItemGroupLine);
            });

            LOG.Debug("RefNumber: {} is built", quickBookEntity.RefNumber);
            return rq;
        }
    }
}
