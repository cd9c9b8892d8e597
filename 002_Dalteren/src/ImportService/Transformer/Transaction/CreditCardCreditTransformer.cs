/*
 * Builds the request XML element for a single credit card credit entity, using add tags when the
 * entity has no TxnID and modify tags when it has one. BuildXML creates the request element with a
 * RequestId attribute, places one body element inside it, and writes the header fields, some of
 * them gated by job settings. It then appends the expense account lines, expense item lines and
 * item group lines in that order, delegating each line to its field transformer. The finished
 * element is returned to the caller without being attached to the document.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using ImportService.Transformer.Transaction;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;

namespace ImportService.Transformer.Transaction
{
    class CreditCardCreditTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardCreditTransformer));

        /// <summary>
        /// The cast requires qbEntity to be a CreditCardCredit; passing another entity type throws
        /// an InvalidCastException.
        /// </summary>
        public static System.Xml.XmlElement BuildXML(ImportJob job, System.Xml.XmlDocument xmlDoc, QBEntity qbEntity)
        {
            CreditCardCredit creditCardCreditEntity = (CreditCardCredit)qbEntity;
            // addRq drives every tag choice below: null TxnID gives the Add tags, and a set TxnID
            // gives the Mod tags and also forces RefNumber into the output.
            bool addRq = creditCardCreditEntity.TxnID == null;
            LOG.Debug("Processing CreditCardCreditQBEntry {0}, Request Id:{1}, Add:{2}", creditCardCreditEntity.RefNumber, creditCardCreditEntity.RequestId, addRq);
            System.Xml.XmlElement xmlRequestElement = xmlDoc.CreateElement(addRq ? RqTypeE.CreditCardCreditAddRq : RqTypeE.CreditCardCreditModRq);
            xmlRequestElement.SetAttribute(RequestId, creditCardCreditEntity.RequestId);
            // building Add element
            System.Xml.XmlElement CreditCardCreditAdd = xmlDoc.CreateElement(addRq ? RqTypeE.CreditCardCreditAdd : RqTypeE.CreditCardCreditMod);
            // The body is appended first so that all following fields and lines are written into
            // this single child of the request.
            xmlRequestElement.AppendChild(CreditCardCreditAdd);
            // Append the other fields
            AppendStringWoCheck(xmlDoc, CreditCardCreditAdd, nameof(creditCardCreditEntity.TxnID), creditCardCreditEntity.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, CreditCardCreditAdd, nameof(creditCardCreditEntity.EditSequence), creditCardCreditEntity.EditSequence, 1, job);
            AppendRef(xmlDoc, CreditCardCreditAdd, "AccountRef", creditCardCreditEntity.Account, 1, job);
            AppendRef(xmlDoc, CreditCardCreditAdd, "PayeeEntityRef", creditCardCreditEntity.Payee, 1, job);
            AppendDate(xmlDoc, CreditCardCreditAdd, nameof(creditCardCreditEntity.TxnDate), creditCardCreditEntity.TxnDate, 1, job);

            // On an add, RefNumber comes from the file only when ApplyTxnNoFromFile is set; on a
            // modify it is always written.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString(xmlDoc, CreditCardCreditAdd, nameof(creditCardCreditEntity.RefNumber), creditCardCreditEntity.RefNumber, 11, 1, job);

            AppendString(xmlDoc, CreditCardCreditAdd, nameof(creditCardCreditEntity.Memo), creditCardCreditEntity.Memo, 4095, 1, job);
            // These optional header fields depend on the job's tax-inclusive, vendor tax code and
            // multi-currency checks, each evaluated independently.
            if (BuilderUtils.IsTaxInclusiveOn(job)) AppendStringWoCheck(xmlDoc, CreditCardCreditAdd, nameof(creditCardCreditEntity.IsTaxIncluded), creditCardCreditEntity.IsTaxIncluded, 6, job);
            if (BuilderUtils.IsUsingVendorTaxCode(job)) AppendRef(xmlDoc, CreditCardCreditAdd, "SalesTaxCodeRef", creditCardCreditEntity.SalesTaxCode, 6, job);
            if (BuilderUtils.IsMultiCurrencyOn(job)) AppendString(xmlDoc, CreditCardCreditAdd, nameof(creditCardCreditEntity.ExchangeRate), creditCardCreditEntity.ExchangeRate, 15, 8, job);

            // A null line list is skipped by ?.; account lines always come before item lines and
            // group lines in the body.
            creditCardCreditEntity.ExpenseAccountLines?.ForEach(expenseAccountLine => {
                String tagName = addRq ? RqTypeE.CreditCardCreditLine : RqTypeE.CreditCardCreditLineMod;
                System.Xml.XmlElement element = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, tagName, expenseAccountLine, addRq);
                CreditCardCreditAdd.AppendChild(element);
            });

            creditCardCreditEntity.ExpenseItemLines?.ForEach(itemLine => {
                // Group items get the group tag while still going through the item line
                // transformer; for example, an add with a non-group Item gets
                // CreditCardCreditLine, and a null Item is treated as non-group.
                String tagName = itemLine.Item != null && itemLine.Item.isGroup ?
                    (addRq ? RqTypeE.CreditCardCreditLineGroup : RqTypeE.CreditCardCreditLineGroupMod) :
                    (addRq ? RqTypeE.CreditCardCreditLine : RqTypeE.CreditCardCreditLineMod);
                System.Xml.XmlElement element = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, tagName, itemLine, addRq);
                CreditCardCreditAdd.AppendChild(element);
            });

            creditCardCreditEntity.ExpenseItemGroupLines?.ForEach(itemGroupLine =>
            {
                // The group tag follows the request type, as for the other lines.
                System.Xml.XmlElement element = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? RqTypeE.CreditCardCreditLineGroup : RqTypeE.CreditCardCreditLineGroupMod, itemGroupLine);
                CreditCardCreditAdd.AppendChild(element);
            });

            LOG.Debug("Completed buiding xml for CreditCardCreditQBEntry {0}", creditCardCreditEntity.RefNumber);
            // The returned element is owned by xmlDoc but not placed in its tree; the caller is
            // responsible for appending it.
            return xmlRequestElement;
        }
    }
}
