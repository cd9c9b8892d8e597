/*
 * Turns an imported ItemReceipt entity into an add request when it has no TxnID and a modify
 * request otherwise. BuildXML creates the outer request element carrying the RequestId, nests the
 * add or mod body, and appends header fields, tax and currency fields gated by job settings, a
 * linked transaction id, and then expense, item and group lines through field transformers. The
 * single addRq flag decides every element name, including those of the lines. The result is
 * created through xmlDoc but left unattached for the caller to insert.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    /// <summary>
    /// Inherits the Append helpers from XMLTransformer and adds only the static BuildXML.
    /// </summary>
    class ItemReceiptTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemReceiptTransformer));

        /// <summary>
        /// Build XML for ItemReceipt
        /// </summary>
        public static System.Xml.XmlElement BuildXML(ImportJob job, System.Xml.XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // Throws InvalidCastException for a non-ItemReceipt entity; a null entity fails at the
            // TxnID read below.
            ItemReceipt itemReceipt = (ItemReceipt)qbEntity;

            // A null TxnID means a new receipt: for example TxnID null selects the add request and
            // add body names, and any set TxnID selects the modify names.
            bool addRq = (itemReceipt.TxnID == null);
            LOG.Debug("Transforming ItemReceipt {0} RequestId={1} to {2}", itemReceipt.RefNumber, itemReceipt.RequestId, addRq);

            //Build XML
            System.Xml.XmlElement QBXMLMsgsRqElement = xmlDoc.CreateElement(addRq ? LingoMapTransaction.elementNameQBXMLMsgsRqItemReceiptAddRq : LingoMapTransaction.elementNameQBXMLMsgsRqItemReceiptModRq);
            QBXMLMsgsRqElement.SetAttribute(LingoMapTransaction.attrRequestId, itemReceipt.RequestId);
            XmlElement ItemReceiptAddOrMod = xmlDoc.CreateElement(addRq ? LingoMapTransaction.elementNameItemReceiptAdd : LingoMapTransaction.elementNameItemReceiptMod);
            QBXMLMsgsRqElement.AppendChild(ItemReceiptAddOrMod);

            // Children appear in the output in call order, so reordering these calls reorders the
            // XML.
            AppendStringWoCheck(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameTxnID, itemReceipt.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameEditSequence, itemReceipt.EditSequence, 1, job);
            // Vendor is appended before APAccount.
            AppendRef(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameVendor, itemReceipt.Vendor, 1, job);
            AppendRef(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameAPAccount, itemReceipt.APAccount, 2, job);

            //Optional
            AppendDate(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameTxnDate, itemReceipt.TxnDate, 1, job);
            // RefNumber is written either when the setting applies numbers from the file or on any
            // modify; for example, a new receipt with the setting off gets no RefNumber call.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || (!addRq))
                AppendString(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameRefNumber, itemReceipt.RefNumber, 20, 1, job);
            AppendString(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameMemo, itemReceipt.Memo, 4095, 1, job);

            //Check IsTaxInclusiveOn
            if (BuilderUtils.IsTaxInclusiveOn(job))
                AppendStringWoCheck(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameIsTaxIncluded, itemReceipt.IsTaxIncluded, 6, job, Const.NonUSCountries);

            //Check IsUsingVendorTaxCode
            if (BuilderUtils.IsUsingVendorTaxCode(job))
                AppendRef(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameSalesTaxCode, itemReceipt.SalesTaxCode, 6, job, Const.NonUSCountries);

            //Check IsMultiCurrencyOn
            if (BuilderUtils.IsMultiCurrencyOn(job))
                AppendString(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameExchangeRate, itemReceipt.ExchangeRate, 15, 8, job);

            // LinkToTxnID is appended after the tax and currency fields and before any lines.
            AppendStringWoCheck(xmlDoc, ItemReceiptAddOrMod, LingoMapItemReceipt.elementNameLinkToTxnID, itemReceipt.LinkToTxnID, 1, job);

            // Each expense line takes its add or mod name from addRq, which is also passed to the
            // line builder.
            if (itemReceipt.ExpenseAccountLines != null)
            {
                itemReceipt.ExpenseAccountLines.ForEach(expenseAccountLine =>
                {
                    String opType = addRq ? LingoMapTxnInterface.elementNameExpenseLineAdd : LingoMapTxnInterface.elementNameExpenseLineMod;
                    XmlElement expenseAccountLineElement = ImportService.Transformer.Field.FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, opType, expenseAccountLine, addRq);
                    ItemReceiptAddOrMod.AppendChild(expenseAccountLineElement);
                });
            }

            if (itemReceipt.ExpenseItemLines != null)
            {
                itemReceipt.ExpenseItemLines.ForEach(itemLine =>
                {
                    // An item whose Item is a group becomes a group line: for example, Item with
                    // isGroup true on a modify gives the group-line mod name, while a null Item
                    // falls back to the plain item-line name.
                    String opType = ((null != itemLine.Item) && (itemLine.Item.isGroup)) ?
                        (addRq ? LingoMapTransaction.elementNameItemGroupLineAdd : LingoMapTransaction.elementNameItemGroupLineMod) :
                        (addRq ? LingoMapTxnInterface.elementNameItemLineAdd : LingoMapTxnInterface.elementNameItemLineMod);
                    XmlElement itemLineElement = ImportService.Transformer.Field.FieldExpItemLineTransformer.BuildElement(job, xmlDoc, opType, itemLine, addRq);
                    ItemReceiptAddOrMod.AppendChild(itemLineElement);
                });
            }

            // Entries here always become group lines, named from addRq, and follow all expense and
            // item lines in the output.
            if (itemReceipt.ExpenseItemGroupLines != null)
            {
                itemReceipt.ExpenseItemGroupLines.ForEach(itemGroupLine =>
                {
                    // Group lines from this list use the add or modify element name to match the
                    // request.
                    XmlElement itemGroupLineElement =
                        ImportService.Transformer.Field.SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? LingoMapTransaction.elementNameItemGroupLineAdd : LingoMapTransaction.elementNameItemGroupLineMod, itemGroupLine);
                    ItemReceiptAddOrMod.AppendChild(itemGroupLineElement);
                });
            }

            LOG.Debug("This Transaction has been transformed, RefNumber is: {0}", itemReceipt.RefNumber);
            // Returns the outer request element, with the add/mod body nested inside it.
            return QBXMLMsgsRqElement;
        }

    }
}
