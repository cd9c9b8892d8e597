/*
 * Builds the XML request for a credit card credit entity. The shape matches the charge request: an
 * add when TxnID is null, a modify otherwise, with the entity's RequestId set as the root's
 * requestID attribute. Header fields are written through the BuilderUtils helpers into one child
 * element, and some of them are gated by import settings and job-level checks. Expense account
 * lines, item lines and item group lines are appended after them in that order. The root comes
 * back detached from xmlDoc.
 */
using System;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using static ImportService.Helper.BuilderUtils;

namespace ImportService.Transformer.Transaction
{
    class CreditCardCreditTransformer : XMLTransformer
    {
        /// <summary>
        /// Static logger shared by every call of BuildXML.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardCreditTransformer));

        /// <summary>
        /// qbEntity must be a CreditCardCredit, or the cast below throws InvalidCastException.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            CreditCardCredit creditCreditPRIVERIO = (CreditCardCredit)qbEntity;

            // Example: TxnID null gives CreditCardCreditAddRq with a CreditCardCreditAdd child; a
            // set TxnID gives CreditCardCreditModRq with CreditCardCreditMod, and every line name
            // below switches the same way.
            Boolean addRq = creditCreditPRIVERIO.TxnID == null;

            LOG.Debug("Transfrom CreditCardCredit {0} - requestId: {1}, addRq {2}", creditCreditPRIVERIO.RefNumber,
                creditCreditPRIVERIO.RequestId, addRq);

            XmlElement CreditCardCreditRqRoot = xmlDoc.CreateElement(addRq ? "CreditCardCreditAddRq" : "CreditCardCreditModRq");
            CreditCardCreditRqRoot.SetAttribute("requestID", creditCreditPRIVERIO.RequestId);

            var CreditCardCreditAdd = xmlDoc.CreateElement(addRq ? "CreditCardCreditAdd" : "CreditCardCreditMod");
            CreditCardCreditRqRoot.AppendChild(CreditCardCreditAdd);

            AppendStringWoCheck(xmlDoc, CreditCardCreditAdd, "TxnID", creditCreditPRIVERIO.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, CreditCardCreditAdd, "EditSequence", creditCreditPRIVERIO.EditSequence, 1, job);
            AppendRef(xmlDoc, CreditCardCreditAdd, "AccountRef", creditCreditPRIVERIO.Account, 1, job);
            AppendRef(xmlDoc, CreditCardCreditAdd, "PayeeEntityRef", creditCreditPRIVERIO.Payee, 1, job);
            AppendDate(xmlDoc, CreditCardCreditAdd, "TxnDate", creditCreditPRIVERIO.TxnDate, 1, job);
            // On a modify RefNumber is always passed; on an add it depends on ApplyTxnNoFromFile,
            // so a new credit without that setting carries no RefNumber.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            {
                AppendString(xmlDoc, CreditCardCreditAdd, "RefNumber", creditCreditPRIVERIO.RefNumber, 11, 1, job);
            }
            AppendString(xmlDoc, CreditCardCreditAdd, "Memo", creditCreditPRIVERIO.Memo, 4095, 1, job);

            // IsTaxIncluded, SalesTaxCodeRef and ExchangeRate are each considered only when the
            // matching job check is true.
            if (IsTaxInclusiveOn(job))
            {
                AppendStringWoCheck(xmlDoc, CreditCardCreditAdd, "IsTaxIncluded", creditCreditPRIVERIO.IsTaxIncluded, 6, job, REQUIRED_WHEN_EXIST);
            }
            if (IsUsingVendorTaxCode(job))
            {
                AppendRef(xmlDoc, CreditCardCreditAdd, "SalesTaxCodeRef", creditCreditPRIVERIO.SalesTaxCode, 6, job, REQUIRED_WHEN_EXIST);
            }
            if (IsMultiCurrencyOn(job))
            {
                AppendString(xmlDoc, CreditCardCreditAdd, "ExchangeRate", creditCreditPRIVERIO.ExchangeRate, 15, 8, job);
            }

            // A null line list is skipped by the null-conditional call, and an empty one appends
            // nothing.
            creditCreditPRIVERIO.ExpenseAccountLines?.ForEach(expenseAccountLine =>
            {
                var expenseLineName = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                XmlElement ExpenseLineAdd = Field.FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, expenseLineName, expenseAccountLine, addRq);

                CreditCardCreditAdd.AppendChild(ExpenseLineAdd);
            });

            creditCreditPRIVERIO.ExpenseItemLines?.ForEach(itemLine =>
            {
                // Group items from this list are named as group lines but built by
                // FieldExpItemLineTransformer; a line without an Item is treated as a plain item
                // line.
                var expenseItemLineName = itemLine.Item != null && itemLine.Item.isGroup ?
                    (addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod") :
                    (addRq ? "ItemLineAdd" : "ItemLineMod");

                XmlElement ExpenseLineAdd = Field.FieldExpItemLineTransformer.BuildElement(job, xmlDoc, expenseItemLineName, itemLine, addRq);

                CreditCardCreditAdd.AppendChild(ExpenseLineAdd);
            });

            #region ItemGroupLine
            // SalesGroupLineTransformer takes no addRq argument, so only the element name tells it
            // the request type.
            creditCreditPRIVERIO.ExpenseItemGroupLines?.ForEach(itemGroupLine =>
            {
                // The element name follows the request type, as for the item lines above.
                XmlElement itemGroupLineAdd = Field.SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod", itemGroupLine);

                CreditCardCreditAdd.AppendChild(itemGroupLineAdd);
            });
            #endregion

            LOG.Debug("END~~~~~ CreditCardCredit {0}", creditCreditPRIVERIO.RefNumber);

            // The caller must attach this root to the document, since CreateElement leaves it
            // unparented.
            return CreditCardCreditRqRoot;
        }
    }
}
