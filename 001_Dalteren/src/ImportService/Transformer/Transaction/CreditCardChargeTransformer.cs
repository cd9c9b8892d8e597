/*
 * Builds the XML request for a credit card charge entity: an add request when the entity has no
 * TxnID, a modify request when it has one. BuildXML creates a root element that carries the
 * entity's RequestId as its requestID attribute. It then fills one child element with header
 * fields through the BuilderUtils helpers, and appends line elements built by the field
 * transformers. Whether RefNumber and the tax and currency fields are written depends on the job's
 * settings. The root is returned to the caller without being attached to xmlDoc.
 */
using System;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using static ImportService.Helper.BuilderUtils;

namespace ImportService.Transformer.Transaction
{
    class CreditCardChargeTransformer : XMLTransformer
    {
        /// <summary>
        /// Static logger shared by every call of BuildXML.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardChargeTransformer));

        /// <summary>
        /// qbEntity must be a CreditCardCharge, or the cast below throws InvalidCastException; all
        /// elements are created from xmlDoc.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            CreditCardCharge creditCardChargePRIVERIO = (CreditCardCharge)qbEntity;

            // A null TxnID selects the add path, for example CreditCardChargeAddRq wrapping
            // CreditCardChargeAdd with ExpenseLineAdd children; any TxnID selects
            // CreditCardChargeModRq, CreditCardChargeMod and the Mod line names.
            Boolean addRq = creditCardChargePRIVERIO.TxnID == null;

            LOG.Debug("Transfrom CreditCardCharge {0} - requestId: {1}, addRq {2}", creditCardChargePRIVERIO.RefNumber,
                creditCardChargePRIVERIO.RequestId, addRq);

            XmlElement CreditCardChargeRqRoot = xmlDoc.CreateElement(addRq ? "CreditCardChargeAddRq" : "CreditCardChargeModRq");
            CreditCardChargeRqRoot.SetAttribute("requestID", creditCardChargePRIVERIO.RequestId);

            var CreditCardChargeAdd = xmlDoc.CreateElement(addRq ? "CreditCardChargeAdd" : "CreditCardChargeMod");
            CreditCardChargeRqRoot.AppendChild(CreditCardChargeAdd);

            AppendStringWoCheck(xmlDoc, CreditCardChargeAdd, "TxnID", creditCardChargePRIVERIO.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, CreditCardChargeAdd, "EditSequence", creditCardChargePRIVERIO.EditSequence, 1, job);
            AppendRef(xmlDoc, CreditCardChargeAdd, "AccountRef", creditCardChargePRIVERIO.Account, 1, job);
            AppendRef(xmlDoc, CreditCardChargeAdd, "PayeeEntityRef", creditCardChargePRIVERIO.Payee, 1, job);
            AppendDate(xmlDoc, CreditCardChargeAdd, "TxnDate", creditCardChargePRIVERIO.TxnDate, 1, job);
            // RefNumber is always passed on a modify; on an add it is passed only when the import
            // setting ApplyTxnNoFromFile is on, so with that setting off a new charge goes without
            // it.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            {
                AppendString(xmlDoc, CreditCardChargeAdd, "RefNumber", creditCardChargePRIVERIO.RefNumber, 11, 1, job);
            }
            AppendString(xmlDoc, CreditCardChargeAdd, "Memo", creditCardChargePRIVERIO.Memo, 4095, 1, job);

            // Each of these blocks runs only when the job-level check allows it, so the same
            // entity can produce different fields under different job settings.
            if (IsTaxInclusiveOn(job))
            {
                AppendStringWoCheck(xmlDoc, CreditCardChargeAdd, "IsTaxIncluded", creditCardChargePRIVERIO.IsTaxIncluded, 6, job, REQUIRED_WHEN_EXIST);
            }
            if (IsUsingVendorTaxCode(job))
            {
                AppendRef(xmlDoc, CreditCardChargeAdd, "SalesTaxCodeRef", creditCardChargePRIVERIO.SalesTaxCode, 6, job, REQUIRED_WHEN_EXIST);
            }
            if (IsMultiCurrencyOn(job))
            {
                AppendString(xmlDoc, CreditCardChargeAdd, "ExchangeRate", creditCardChargePRIVERIO.ExchangeRate, 15, 8, job);
            }

            // The null-conditional call skips a null list; an empty list adds no elements. Line
            // elements go after all header fields because these loops run last.
            creditCardChargePRIVERIO.ExpenseAccountLines?.ForEach(expenseAccountLine =>
            {
                var expenseLineName = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                XmlElement ExpenseLineAdd = Field.FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, expenseLineName, expenseAccountLine, addRq);

                CreditCardChargeAdd.AppendChild(ExpenseLineAdd);
            });

            creditCardChargePRIVERIO.ExpenseItemLines?.ForEach(itemLine =>
            {
                // A line whose Item is flagged as a group gets a group element name, yet it is
                // still built by FieldExpItemLineTransformer; a null Item falls back to the plain
                // item line name.
                var expenseItemLineName = itemLine.Item != null && itemLine.Item.isGroup ?
                    (addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod") :
                    (addRq ? "ItemLineAdd" : "ItemLineMod");

                XmlElement ExpenseLineAdd = Field.FieldExpItemLineTransformer.BuildElement(job, xmlDoc, expenseItemLineName, itemLine, addRq);

                CreditCardChargeAdd.AppendChild(ExpenseLineAdd);
            });

            #region ItemGroupLine
            // Unlike the two loops above, SalesGroupLineTransformer receives no addRq argument, so
            // the add or modify choice reaches it only through the element name.
            creditCardChargePRIVERIO.ExpenseItemGroupLines?.ForEach(itemGroupLine =>
            {
                // Group lines from this list use the add or modify element name to match the
                // request.
                XmlElement itemGroupLineAdd = Field.SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod", itemGroupLine);

                CreditCardChargeAdd.AppendChild(itemGroupLineAdd);
            });
            #endregion

            LOG.Debug("END~~~~~ CreditCardCharge {0}", creditCardChargePRIVERIO.RefNumber);

            // CreateElement does not insert the node into xmlDoc, so the caller must append this
            // root where it belongs.
            return CreditCardChargeRqRoot;
        }
    }
}
