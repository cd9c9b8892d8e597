/*
 * Turns one credit card charge entity into a request XML element, choosing an add request when the
 * entity has no TxnID and a modify request otherwise. BuildXML creates the outer request element
 * carrying the entity's RequestId and nests a single body element under it. It then fills that
 * body with header fields, followed by expense account lines, item lines and item group lines,
 * each built by a separate field transformer. Some header fields are written only when job
 * settings, read through BuilderUtils and the import settings, allow them. The element is created
 * from the passed document but returned unattached.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using ImportService.Transformer.Transaction;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;

namespace ImportService.Transformer.Transaction
{
    class CreditCardChargeTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardChargeTransformer));

        /// <summary>
        /// Expects qbEntity to be a CreditCardCharge; any other entity type makes the cast below
        /// throw an InvalidCastException.
        /// </summary>
        public static System.Xml.XmlElement BuildXML(ImportJob job, System.Xml.XmlDocument xmlDoc, QBEntity qbEntity)
        {
            CreditCardCharge creditCardChargeEntity = (CreditCardCharge)qbEntity;
            // A null TxnID means the charge is new, so addRq selects every Add tag below; any
            // non-null TxnID selects the Mod tags.
            bool addRq = creditCardChargeEntity.TxnID==null?true:false;
            LOG.Debug("Processing CreditCardChargeQBEntry {0}, Request Id:{1}, Add:{2}", creditCardChargeEntity.RefNumber, creditCardChargeEntity.RequestId, addRq);
            System.Xml.XmlElement xmlRequestElement = xmlDoc.CreateElement(addRq ? RqTypeE.CreditCardChargeAddRq : RqTypeE.CreditCardChargeModRq);
            xmlRequestElement.SetAttribute(RequestId, creditCardChargeEntity.RequestId);
            // building Add element
            System.Xml.XmlElement CreditCardChargeAdd = xmlDoc.CreateElement(addRq ? RqTypeE.CreditCardChargeAdd : RqTypeE.CreditCardChargeMod);
            // The body is attached before it is filled, so the returned request holds exactly this
            // one child and every later field lands inside it.
            xmlRequestElement.AppendChild(CreditCardChargeAdd);
            // Append the other fields
            AppendStringWoCheck(xmlDoc, CreditCardChargeAdd, nameof(creditCardChargeEntity.TxnID), creditCardChargeEntity.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, CreditCardChargeAdd, nameof(creditCardChargeEntity.EditSequence), creditCardChargeEntity.EditSequence, 1, job);
            AppendRef(xmlDoc, CreditCardChargeAdd, "AccountRef", creditCardChargeEntity.Account, 1, job);
            AppendRef(xmlDoc, CreditCardChargeAdd, "PayeeEntityRef", creditCardChargeEntity.Payee, 1, job);
            AppendDate(xmlDoc, CreditCardChargeAdd, nameof(creditCardChargeEntity.TxnDate), creditCardChargeEntity.TxnDate, 1, job);

            // RefNumber is written on every modify, but on an add only when the import settings
            // keep transaction numbers from the file; for example, an add with ApplyTxnNoFromFile
            // false leaves it out.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString(xmlDoc, CreditCardChargeAdd, nameof(creditCardChargeEntity.RefNumber), creditCardChargeEntity.RefNumber, 11, 1, job);

            AppendString(xmlDoc, CreditCardChargeAdd, nameof(creditCardChargeEntity.Memo), creditCardChargeEntity.Memo, 4095, 1, job);
            // Each of these three fields is emitted only when its job-level check passes, so the
            // same entity can produce different XML under different settings.
            if(BuilderUtils.IsTaxInclusiveOn(job)) AppendStringWoCheck(xmlDoc, CreditCardChargeAdd, nameof(creditCardChargeEntity.IsTaxIncluded), creditCardChargeEntity.IsTaxIncluded, 6, job);
            if(BuilderUtils.IsUsingVendorTaxCode(job)) AppendRef(xmlDoc, CreditCardChargeAdd, "SalesTaxCodeRef", creditCardChargeEntity.SalesTaxCode, 6, job);
            if(BuilderUtils.IsMultiCurrencyOn(job)) AppendString(xmlDoc, CreditCardChargeAdd, nameof(creditCardChargeEntity.ExchangeRate), creditCardChargeEntity.ExchangeRate, 15, 8, job);

            // The ?. skips a null list; the body always gets all account lines first, then item
            // lines, then group lines.
            creditCardChargeEntity.ExpenseAccountLines?.ForEach(expenseAccountLine => {
                String tagName = addRq ? RqTypeE.CreditCardChargeLine : RqTypeE.CreditCardChargeLineMod;
                System.Xml.XmlElement element = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, tagName, expenseAccountLine, addRq);
                CreditCardChargeAdd.AppendChild(element);
            });

            creditCardChargeEntity.ExpenseItemLines?.ForEach(itemLine => {
                // An item whose Item is a group gets the group tag but is still built by the item
                // line transformer; a null Item falls back to the plain line tag. For example, a
                // modify with a group item gets CreditCardChargeLineGroupMod.
                String tagName = itemLine.Item != null && itemLine.Item.isGroup ?
                    (addRq ? RqTypeE.CreditCardChargeLineGroup : RqTypeE.CreditCardChargeLineGroupMod) :
                    (addRq ? RqTypeE.CreditCardChargeLine : RqTypeE.CreditCardChargeLineMod);
                System.Xml.XmlElement element = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, tagName, itemLine, addRq);
                CreditCardChargeAdd.AppendChild(element);
            });

            creditCardChargeEntity.ExpenseItemGroupLines?.ForEach(itemGroupLine =>
            {
                // The group tag follows the request type, as for the other lines.
                System.Xml.XmlElement element = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? RqTypeE.CreditCardChargeLineGroup : RqTypeE.CreditCardChargeLineGroupMod, itemGroupLine);
                CreditCardChargeAdd.AppendChild(element);
            });

            LOG.Debug("Completed buiding xml for CreditCardChargeQBEntry {0}", creditCardChargeEntity.RefNumber);
            // CreateElement does not insert the element into xmlDoc's tree, so the caller must
            // append this result itself.
            return xmlRequestElement;
        }
    }
}
