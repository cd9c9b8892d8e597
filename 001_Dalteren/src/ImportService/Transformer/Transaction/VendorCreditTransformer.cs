/*
 * Builds a vendor credit add or modify request element from one vendor credit entity, using job
 * settings to decide which header fields go in. A null TxnID selects add tags for the root, the
 * inner element and every line. Header fields are appended first; RefNumber, IsTaxIncluded,
 * SalesTaxCodeRef and ExchangeRate each depend on a job setting or a BuilderUtils check. Expense
 * account lines, item lines and item group lines follow, each built by its own line transformer
 * and appended in that order.
 */
using System;
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
    class VendorCreditTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(VendorCreditTransformer));


        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            VendorCredit vendorCredit = (VendorCredit)qbEntity;
            // Only a null TxnID counts as new; an empty string still gives a modify request.
            bool addRq = vendorCredit.TxnID == null;
            LOG.Debug("Start building xml for Vendor Credit {0}. RequestID:{1}, addRq:{2}", vendorCredit.RefNumber, vendorCredit.RequestId, addRq);
            XmlElement rootElement = xmlDoc.CreateElement(addRq ? "VendorCreditAddRq" : "VendorCreditModRq");

            rootElement.SetAttribute("requestID", vendorCredit.RequestId);
            XmlElement VendorCreditAdd = xmlDoc.CreateElement(addRq ? "VendorCreditAdd" : "VendorCreditMod");
            rootElement.AppendChild(VendorCreditAdd);

            AppendStringWoCheck(xmlDoc, VendorCreditAdd, "TxnID", vendorCredit.TxnID, 1, job);//Max length 36
            AppendStringWoCheck(xmlDoc, VendorCreditAdd, "EditSequence", vendorCredit.EditSequence, 1, job);//Max length 16

            AppendRef(xmlDoc, VendorCreditAdd, "VendorRef", vendorCredit.Vendor, 1, job);//Max length 31
            AppendRef(xmlDoc, VendorCreditAdd, "APAccountRef", vendorCredit.APAccount, 2, job);//Max length 31

            AppendDate(xmlDoc, VendorCreditAdd, "TxnDate", vendorCredit.TxnDate, 1, job);//Max length 10
            //Note: From submitted result to QuickBooks for Vendor Bill, when we try to add.
            //we have to remove this one, otherwise, it will fail.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            {
                AppendString(xmlDoc, VendorCreditAdd, "RefNumber", vendorCredit.RefNumber, 20, 1, job);//Max length 20
            }

            AppendString(xmlDoc, VendorCreditAdd, "Memo", vendorCredit.Memo, 4095, 1, job);//Max lenghth = 4095


            // These three optional blocks depend only on the BuilderUtils checks on the job, not
            // on whether this is an add or a modify.
            if (BuilderUtils.IsTaxInclusiveOn(job))
            {
                AppendStringWoCheck(xmlDoc, VendorCreditAdd, "IsTaxIncluded", vendorCredit.IsTaxIncluded, 6, job, "2300");
            }

            if (BuilderUtils.IsUsingVendorTaxCode(job))
            {
                AppendRef(xmlDoc, VendorCreditAdd, "SalesTaxCodeRef", vendorCredit.SalesTaxCode, 6, job, "2300");//Max length 3
            }

            if (BuilderUtils.IsMultiCurrencyOn(job))
            {
                AppendString(xmlDoc, VendorCreditAdd, "ExchangeRate", vendorCredit.ExchangeRate, 15, 8, job); //Max length 38,6
            }

            // The null-conditional call skips a null line list entirely; an empty list adds
            // nothing.
            vendorCredit.ExpenseAccountLines?.ForEach(expenseAccountLine =>
            {
                string tagName = addRq ? "ExpenseLineAdd" : "ExpenseLineMod";
                XmlElement expenseLine = FieldExpenseAccountLineTransformer.BuildElement(job, xmlDoc, tagName, expenseAccountLine, addRq);
                VendorCreditAdd.AppendChild(expenseLine);
            });

            vendorCredit.ExpenseItemLines?.ForEach(itemLine => {
                // An item line whose Item is non-null and marked isGroup gets a group tag, for
                // example ItemGroupLineAdd on an add. A null Item or a plain item gets ItemLineAdd
                // or ItemLineMod.
                String tagName = itemLine.Item != null && itemLine.Item.isGroup ? addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod" : addRq ? "ItemLineAdd" : "ItemLineMod";

                XmlElement itemLineElement = FieldExpItemLineTransformer.BuildElement(job, xmlDoc, tagName, itemLine, addRq);
                VendorCreditAdd.AppendChild(itemLineElement);
            });

            // Group lines take the Add or Mod tag to match the request.
            vendorCredit.ExpenseItemGroupLines?.ForEach(itemGroupLine => {
                XmlElement itemGroupLineElement = SalesGroupLineTransformer.BuildElement(job,xmlDoc, addRq ? "ItemGroupLineAdd" : "ItemGroupLineMod", itemGroupLine);
                VendorCreditAdd.AppendChild(itemGroupLineElement);
            });
            

            LOG.Debug("Finished building xml for Vendor Credit {0}", vendorCredit.RefNumber);
            return rootElement;

        }
    }
}
