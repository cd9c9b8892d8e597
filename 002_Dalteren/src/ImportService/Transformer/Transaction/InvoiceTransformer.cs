/*
 * Builds one XML request element for an Invoice inside a caller-supplied XmlDocument, in the same
 * shape used for estimates but with extra fields: the receivables account ref, pending and
 * finance-charge flags, ship date and method, a print flag and a linked transaction ID. Whether a
 * TxnID is present chooses the add or modify form for the request, body and line names. Headers,
 * addresses and setting-dependent fields come first, then sales lines, then group lines, all under
 * one body element wrapped by the returned request element.
 */
using System.Xml;
using ImportService.Transformer.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
    class InvoiceTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(InvoiceTransformer));

        /// <summary>
        /// Casts qbEntity to Invoice, so a different entity type throws InvalidCastException. The
        /// returned element is created by xmlDoc but left unattached.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            var Invoice = (Dalteren.PRIVERIO.Invoice)qbEntity;

            // A null TxnID means a new invoice and the add names; any TxnID selects the modify
            // names.
            bool addRq = (Invoice.TxnID == null);
            LOG.Debug("Build {0} {1} {2} :", Invoice.RefNumber, Invoice.RequestId, addRq);

            var InvoiceRqElement = xmlDoc.CreateElement(addRq ? QBUtils.InvoiceAddRq : QBUtils.InvoiceModRq);
            InvoiceRqElement.SetAttribute("requestID", Invoice.RequestId);

            var InvoiceAdd = xmlDoc.CreateElement(addRq ? QBUtils.InvoiceAdd : QBUtils.InvoiceMod);
            // optIDKey is "CustomField" plus 23 characters cut from a fresh GUID string, so it is
            // 34 characters long and changes on each call. It is set only for add requests with
            // custom fields.
            if (Invoice.CustomFields != null & addRq) InvoiceAdd.SetAttribute("optIDKey", "CustomField" + System.Guid.NewGuid().ToString().Substring(0, 23));
            InvoiceRqElement.AppendChild(InvoiceAdd);

            // Each append adds a child after the previous one, so the order of these calls fixes
            // the element order of the body.
            AppendStringWoCheck(xmlDoc, InvoiceAdd, "TxnID", Invoice.TxnID, 1, job, "1.0");
            AppendStringWoCheck(xmlDoc, InvoiceAdd, "EditSequence", Invoice.EditSequence, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "CustomerRef", Invoice.Customer, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "ClassRef", Invoice.Class, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "ARAccountRef", Invoice.ARAccount, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "TemplateRef", Invoice.Template, 3, job, "1.0");
            AppendDate(xmlDoc, InvoiceAdd, "TxnDate", Invoice.TxnDate, 1, job, "1.0");
            // On modify, RefNumber is always appended. On add, it is appended only when
            // ApplyTxnNoFromFile is set, so an imported number is not sent for new invoices unless
            // that setting asks for it.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq) AppendString(xmlDoc, InvoiceAdd, "RefNumber", Invoice.RefNumber, 11, 1, job, "1.0");

            // Either address is added only when its builder returns a non-null element.
            var BillAddressElement = FieldAddrTransformer.BuildElement(job, xmlDoc, "BillAddress", Invoice.BillAddr);
            if (BillAddressElement != null) InvoiceAdd.AppendChild(BillAddressElement);
            var ShipAddressElement = FieldAddrTransformer.BuildElement(job, xmlDoc, "ShipAddress", Invoice.ShipAddr);
            if (ShipAddressElement != null) InvoiceAdd.AppendChild(ShipAddressElement);
            AppendStringWoCheck(xmlDoc, InvoiceAdd, "IsPending", Invoice.IsPending, 1, job, "1.0");
            AppendStringWoCheck(xmlDoc, InvoiceAdd, "IsFinanceCharge", Invoice.IsFinanceCharge, 6, job, "1.0");
            AppendStringWoCheck(xmlDoc, InvoiceAdd, "PONumber", Invoice.PONumber, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "TermsRef", Invoice.Terms, 1, job, "1.0");
            AppendDate(xmlDoc, InvoiceAdd, "DueDate", Invoice.DueDate, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "SalesRepRef", Invoice.SalesRep, 1, job, "1.0");
            AppendString(xmlDoc, InvoiceAdd, "FOB", Invoice.FOB, 13, 1, job, "1.0");
            AppendDate(xmlDoc, InvoiceAdd, "ShipDate", Invoice.ShipDate, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "ShipMethodRef", Invoice.ShipMethod, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "ItemSalesTaxRef", Invoice.ItemSalesTax, 1, job, "1.0");
            AppendString(xmlDoc, InvoiceAdd, "Memo", Invoice.Memo, 4095, 1, job, "1.0");
            AppendRef(xmlDoc, InvoiceAdd, "CustomerMsgRef", Invoice.CustomerMsg, 1, job, "1.0");
            AppendStringWoCheck(xmlDoc, InvoiceAdd, "IsToBePrinted", Invoice.IsToBePrinted, 1, job,"1.0");
            AppendStringWoCheck(xmlDoc, InvoiceAdd, "IsToBeEmailed", Invoice.IsToBeEmailed, 6, job, "1.0");


            // The tax-inclusive, customer-tax-code and multi-currency elements appear only when
            // BuilderUtils reports the matching job setting. IsTaxIncluded passes no version
            // argument.
            if (BuilderUtils.IsTaxInclusiveOn(job)) AppendStringWoCheck(xmlDoc, InvoiceAdd, "IsTaxIncluded", Invoice.IsTaxIncluded, 6, job);
            if (BuilderUtils.IsUsingCustomerTaxCode(job)) AppendRef(xmlDoc, InvoiceAdd, "CustomerSalesTaxCodeRef", Invoice.CustomerSalesTaxCode, 1, job, "1.0");
            AppendString(xmlDoc, InvoiceAdd, "Other", Invoice.Other, 29, 6, job, "1.0");
            if (BuilderUtils.IsMultiCurrencyOn(job)) AppendString(xmlDoc, InvoiceAdd, "ExchangeRate", Invoice.ExchangeRate, 15, 8, job, "1.0");
            // LinkToTxnID comes after the currency field and before every line.
            AppendStringWoCheck(xmlDoc, InvoiceAdd, "LinkToTxnID", Invoice.LinkToTxnID, 1, job, "1.0");

            Invoice.SalesLines?.ForEach(salesLine => {
                if (salesLine != null)
                {
                    // Example: a line whose Item has isGroup set gets the group-line add or mod
                    // name, while a line with a null or plain item gets the plain line name. addRq
                    // is also passed to SalesLineTransformer.
                    var SalesName = salesLine.Item != null && salesLine.Item.isGroup ? (addRq ? QBUtils.InvoiceLineGroupAdd : QBUtils.InvoiceLineGroupMod)
                                                                                     : (addRq ? QBUtils.InvoiceLineAdd : QBUtils.InvoiceLineMod);
                    var invLine = SalesLineTransformer.BuildElement(job, xmlDoc, SalesName, salesLine, addRq);
                    // Append
                    InvoiceAdd.AppendChild(invLine);
                }
            });
            // Group lines use the add or modify group-line element name to match addRq. Null
            // entries are skipped, and they follow all plain sales lines.
            Invoice.SalesGroupLines?.ForEach(salesGroupLine => {
                if (salesGroupLine != null)
                {
                    var invLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? QBUtils.InvoiceLineGroupAdd : QBUtils.InvoiceLineGroupMod, salesGroupLine);
                    // Append
                    InvoiceAdd.AppendChild(invLine);
                }
            });

            LOG.Debug("End Build {0}", Invoice.RefNumber);
            
            // Returns the request wrapper rather than the body element.
            return InvoiceRqElement;
        }

    }
}
