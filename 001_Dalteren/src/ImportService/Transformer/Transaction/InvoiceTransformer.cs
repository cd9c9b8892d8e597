/*
 * Builds the XML add or modify request for an Invoice entity, choosing the add tags when TxnID is
 * null and the modify tags otherwise. Header fields go into the inner element in call order
 * through the shared XMLTransformer helpers. The tax-included flag, customer tax code and exchange
 * rate are gated on job settings, and the link target, the sales lines and then the sales group
 * lines follow them. Beyond what the estimate builder writes, it adds an AR account, pending and
 * finance-charge flags, a ship date and method, a print flag and a linked transaction ID.
 */
using System;
using Dalteren.Common;
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class InvoiceTransformer : XMLTransformer
    {
        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(InvoiceTransformer));

        /// <summary>
        /// Casting qbEntity to Invoice throws for any other entity type. The returned tree is built
        /// from xmlDoc but is not attached to it here.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            Invoice invoice = (Invoice)qbEntity;
            // A null TxnID selects the add tags everywhere, including in both line loops, and a
            // non-null TxnID selects the modify tags.
            bool addRq = (invoice.TxnID == null);

            LOG.Debug(DebugMessages.DM_00034, invoice.RefNumber, invoice.RequestId, addRq);

            XmlElement xmlEntityRQ = xmlDoc.CreateElement(addRq ? TagNames.INVOICE_ADD_RQ : TagNames.INVOICE_MOD_RQ);
            xmlEntityRQ.SetAttribute(TagNames.REQUESTID, invoice.RequestId);

            XmlElement InvoiceAdd = xmlDoc.CreateElement(addRq ? TagNames.INVOICE_ADD : TagNames.INVOICE_MOD);

            if (invoice.CustomFields != null && addRq)
            {
                // New invoices with custom fields get a metadata attribute. It is the marker
                // constant plus the first 23 characters of a new GUID string, which are its first
                // four groups with their hyphens, so the value differs per request. Modify
                // requests never get this attribute.
                InvoiceAdd.SetAttribute(TagNames.METADATA, TagNames.METADATA_NOTTOSYNC + Guid.NewGuid().ToString().Substring(0, 23));
            }

            // Attaching the inner element first works because the appends below write into it
            // directly, in the order they are called.
            xmlEntityRQ.AppendChild(InvoiceAdd);

            XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.TXNID, invoice.TxnID, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.EDITSEQUENCE, invoice.EditSequence, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);

            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.CUSTOMER, invoice.Customer, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.CLASS, invoice.Class, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            // The AR account reference sits between the class and template references, since child
            // order follows call order.
            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.INVOICE_ARACCOUNTREF, invoice.ARAccount, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.TEMPLATE, invoice.Template, Constants.QBValue.SIZE_3, job, DebugMessages.DM_00006);
            
            XMLTransformer.AppendDate(xmlDoc, InvoiceAdd, TagNames.TXNDATE, invoice.TxnDate, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);

            // Every modify request writes the invoice number, but an add request writes it only
            // when the import setting applies numbers from the file. A null TxnID with the setting
            // off means no number is sent.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            {
                XMLTransformer.AppendString(xmlDoc, InvoiceAdd, TagNames.PENDING_FOR_REF_NUMBER, invoice.RefNumber, Constants.QBValue.SIZE_11, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            }

            // A null from the address builder means nothing is appended for that address.
            var XBillAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, TagNames.BILLADDR_IN_INVOICE, invoice.BillAddr);
            if(XBillAddr != null)
            {
                InvoiceAdd.AppendChild(XBillAddr);
            }

            var XShipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, TagNames.SHIPADDR_IN_INVOICE, invoice.ShipAddr);
            if (XShipAddr != null)
            {
                InvoiceAdd.AppendChild(XShipAddr);
            }

            XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.ISPENDING, invoice.IsPending, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.ISFINANCECHARGE, invoice.IsFinanceCharge, 6, job, DebugMessages.DM_00006);
            XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.PONUMBER, invoice.PONumber, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            
            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.TERMS, invoice.Terms, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendDate(xmlDoc, InvoiceAdd, TagNames.DUEDATE, invoice.DueDate, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.SALESREP, invoice.SalesRep, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            
            XMLTransformer.AppendString(xmlDoc, InvoiceAdd, TagNames.FOB, invoice.FOB, Constants.QBValue.SIZE_13, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendDate(xmlDoc, InvoiceAdd, TagNames.SHIPDATE, invoice.ShipDate, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            
            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.SHIPMETHODREF, invoice.ShipMethod, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.ITEMSALESTAX, invoice.ItemSalesTax, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);

            XMLTransformer.AppendString(xmlDoc, InvoiceAdd, TagNames.MEMO, invoice.Memo, Constants.QBValue.SIZE_4095, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.CUSTOMERMSG, invoice.CustomerMsg, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.ISTOBEPRINTED, invoice.IsToBePrinted, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.ISTOBEEMAILED, invoice.IsToBeEmailed, 6, job, DebugMessages.DM_00006);
            // The tax-included flag, customer tax code and exchange rate depend on job features.
            // When a feature is off, its element is left out whatever the invoice holds.
            if (BuilderUtils.IsTaxInclusiveOn(job))
            {
                XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.ISTAXINCLUDED, invoice.IsTaxIncluded, 6, job, DebugMessages.DM_00007);
            }
            if (BuilderUtils.IsUsingCustomerTaxCode(job))
            {
                XMLTransformer.AppendRef(xmlDoc, InvoiceAdd, TagNames.CUSTOMERSALESTAXCODE, invoice.CustomerSalesTaxCode, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            }
            XMLTransformer.AppendString(xmlDoc, InvoiceAdd, TagNames.OTHER, invoice.Other, Constants.QBValue.SIZE_29, 6, job, DebugMessages.DM_00006);
            
            if (BuilderUtils.IsMultiCurrencyOn(job))
            {
                XMLTransformer.AppendString(xmlDoc, InvoiceAdd, TagNames.EXCHANGERATE, invoice.ExchangeRate, Constants.QBValue.SIZE_15, 8, job, DebugMessages.DM_00006);
            }

            // LinkToTxnID is appended after all header fields and before any line, so it comes
            // ahead of every line element.
            XMLTransformer.AppendStringWoCheck(xmlDoc, InvoiceAdd, TagNames.LINKTOTXNID, invoice.LinkToTxnID, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);

            // Invoice - SalesLines/SalesGroupLines
            invoice.SalesLines?.ForEach(salesLine =>
            {
                if (salesLine != null)
                {
                    // A null Item or a non-group Item gives the plain line tag, and a group item
                    // gives the group-line tag. For example, a modify request with a group item
                    // yields INVOICEGROUP_LINE_MOD.
                    var salesLineName = salesLine.Item != null && salesLine.Item.isGroup ? (addRq? TagNames.INVOICEGROUP_LINE_ADD : TagNames.INVOICEGROUP_LINE_MOD) : (addRq ? TagNames.INVOICE_LINE_ADD : TagNames.INVOICE_LINE_MOD);

                    // addRq goes to the line builder too, so the lines follow the same
                    // add-or-modify decision as the header.
                    var xSalesLine = SalesLineTransformer.BuildElement(job, xmlDoc, salesLineName, salesLine, addRq);
                    InvoiceAdd.AppendChild(xSalesLine);
                }
            });
            // Existing group lines use the add or modify group tag to match addRq.
            // Null entries are skipped here.
            invoice.SalesGroupLines?.ForEach(salesGroupLine =>
            {
                if (salesGroupLine != null)
                {
                    // Every sales group line is appended after all sales lines, regardless of
                    // where group items appeared among the sales lines.
                    var xSalesLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? TagNames.INVOICEGROUP_LINE_ADD : TagNames.INVOICEGROUP_LINE_MOD, salesGroupLine);
                    InvoiceAdd.AppendChild(xSalesLine);
                }
            });
            LOG.Debug(DebugMessages.DM_00035, invoice.RefNumber);

            // Only the outer request element is returned, and the inner add or modify element is
            // reached through it.
            return xmlEntityRQ;
        }
    }
}
