/*
 * Turns an imported Check entity into a request element: a new check when it has no TxnID, an edit
 * of an existing one otherwise. BuildXML creates an outer request element tagged with the entity's
 * RequestId and nests an add or modify body in it. It fills that body with header fields, an
 * optional address, tax and currency fields that depend on settings, and then expense, item and
 * group lines, each built by a field transformer. The add/modify choice made at the start picks
 * every element name below it, so header and line names match. The returned element is created
 * through xmlDoc but not attached; the caller places it.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Runtime.Serialization.Json;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    /// <summary>
    /// Inherits the Append helpers from XMLTransformer and adds only the static BuildXML.
    /// </summary>
    class CheckTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CheckTransformer));

        /// <summary>
        /// Build XML for Check
        /// </summary>
        public static System.Xml.XmlElement BuildXML(ImportJob job, System.Xml.XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException if the entity is not a Check; a null entity
            // passes the cast and then fails at the TxnID read below.
            Check check = (Check)qbEntity;

            // A null TxnID marks a new check: for example TxnID null gives the add request and add
            // body names, while any non-null value gives the modify names.
            bool addRq = (check.TxnID == null);
            LOG.Debug("Transforming Check {0} RequestId={1} to {2}", check.RefNumber, check.RequestId, addRq);

            //Build XML
            System.Xml.XmlElement QBXMLMsgsRqElement = xmlDoc.CreateElement(addRq ? LingoMapTransaction.elementNameQBXMLMsgsRqCheckAddRq : LingoMapTransaction.elementNameQBXMLMsgsRqCheckModRq);
            // RequestId goes on the outer request element, not on the add/mod body.
            QBXMLMsgsRqElement.SetAttribute(LingoMapTransaction.attrRequestId, check.RequestId);
            XmlElement CheckAddOrMod = xmlDoc.CreateElement(addRq ? LingoMapTransaction.elementNameCheckAdd : LingoMapTransaction.elementNameCheckMod);
            QBXMLMsgsRqElement.AppendChild(CheckAddOrMod);

            // Children are appended in call order, so moving any call in this method changes the
            // element order in the output.
            AppendStringWoCheck(xmlDoc, CheckAddOrMod, LingoMapCheck.elementNameTxnID, check.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, CheckAddOrMod, LingoMapTransaction.elementNameEditSequence, check.EditSequence, 1, job);
            AppendRef(xmlDoc, CheckAddOrMod, LingoMapCheck.elementNameAccount, check.Account, 2, job);
            AppendRef(xmlDoc, CheckAddOrMod, LingoMapCheck.elementNamePayee, check.Payee, 1, job);

            //Optional
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile)
                AppendString(xmlDoc, CheckAddOrMod, LingoMapTransaction.elementNameRefNumber, check.RefNumber, 11, 1, job);
            // TxnDate and Memo are appended regardless of settings, unlike RefNumber just above,
            // which is written only when the import setting applies transaction numbers from the
            // file.
            AppendDate(xmlDoc, CheckAddOrMod, LingoMapTransaction.elementNameTxnDate, check.TxnDate, 1, job);
            AppendString(xmlDoc, CheckAddOrMod, LingoMapTransaction.elementNameMemo, check.Memo, 4095, 1, job);
            // The address is built as a standalone element and appended only when IsQualifiedRef
            // accepts it; otherwise it is dropped.
            System.Xml.XmlElement addressElement = ImportService.Transformer.Field.FieldAddrTransformer.BuildElement(job, xmlDoc, LingoMapCheck.elementNameaddress, check.Address);
            if (IsQualifiedRef(addressElement, 13, job))
                CheckAddOrMod.AppendChild(addressElement);
            AppendStringWoCheck(xmlDoc, CheckAddOrMod, LingoMapCheck.elementNameIsToBePrinted, check.IsToBePrinted, 1, job);

            //Check IsTaxInclusiveOn
            if (BuilderUtils.IsTaxInclusiveOn(job))
                AppendStringWoCheck(xmlDoc, CheckAddOrMod, LingoMapTransaction.elementNameIsTaxIncluded, check.IsTaxIncluded, 6, job, Const.NonUSCountries);

            //Check IsUsingVendorTaxCode
            if (BuilderUtils.IsUsingVendorTaxCode(job))
                AppendRef(xmlDoc, CheckAddOrMod, LingoMapTransaction.elementNameSalesTaxCode, check.SalesTaxCode, 6, job, Const.NonUSCountries);

            //Check IsMultiCurrencyOn
            if (BuilderUtils.IsMultiCurrencyOn(job))
                AppendString(xmlDoc, CheckAddOrMod, LingoMapCheck.elementNameExchangeRate, check.ExchangeRate, 15, 8, job);

            //CheckExpenseLineRet Add and Mod
            if (check.ExpenseAccountLines != null)
            {
                // Every expense line takes the add or mod line name from addRq, and addRq is also
                // passed to the line builder.
                check.ExpenseAccountLines.ForEach(expenseAccountLine =>
                {
                    String opType = addRq ? LingoMapTxnInterface.elementNameExpenseLineAdd : LingoMapTxnInterface.elementNameExpenseLineMod;
                    XmlElement expenseAccountLineElement = ImportService.Transformer.Field.FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, opType, expenseAccountLine, addRq);
                    CheckAddOrMod.AppendChild(expenseAccountLineElement);
                });
            }

            if (check.ExpenseItemLines != null)
            {
                check.ExpenseItemLines.ForEach(itemLine =>
                {
                    // An item line whose Item is a group is written as a group line: for example,
                    // an Item with isGroup true on a new check gives the group-line add name,
                    // while a null Item falls through to the plain item-line name.
                    String opType = ((null != itemLine.Item) && (itemLine.Item.isGroup)) ?
                        (addRq ? LingoMapTransaction.elementNameItemGroupLineAdd : LingoMapTransaction.elementNameItemGroupLineMod) :
                        (addRq ? LingoMapTxnInterface.elementNameItemLineAdd : LingoMapTxnInterface.elementNameItemLineMod);
                    XmlElement itemLineElement = ImportService.Transformer.Field.FieldExpItemLineTransformer.BuildElement(job, xmlDoc, opType, itemLine, addRq);
                    CheckAddOrMod.AppendChild(itemLineElement);
                });
            }

            // Lines appear in the output in this order: expense lines, then item lines, then
            // entries from this group list.
            if (check.ExpenseItemGroupLines != null)
            {
                check.ExpenseItemGroupLines.ForEach(itemGroupLine =>
                {
                    // Group lines from this list use the add or modify element name to match the
                    // request.
                    XmlElement itemGroupLineElement =
                        ImportService.Transformer.Field.SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? LingoMapTransaction.elementNameItemGroupLineAdd : LingoMapTransaction.elementNameItemGroupLineMod, itemGroupLine);
                    CheckAddOrMod.AppendChild(itemGroupLineElement);
                });
            }

            LOG.Debug("This Transaction has been transformed, RefNumber is: {0}", check.RefNumber);
            // Returns the outer request element, with the add/mod body inside it.
            return QBXMLMsgsRqElement;
        }

    }

}
