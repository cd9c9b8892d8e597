/*
 * Turns one sales-order entity into a QuickBooks request element, using an add request when TxnID
 * is null and a modify request otherwise. BuildXML creates the outer request and its body, then
 * appends header fields in a fixed order through inherited XMLTransformer helpers. Address
 * elements come from FieldAddrTransformer, and ordinary or group lines come from
 * SalesLineTransformer and SalesGroupLineTransformer. Job feature checks gate the tax-inclusive,
 * customer-tax-code and exchange-rate fields, and the RefNumber rule matches the receive-payment
 * transformer.
 */
using System;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.Helper;
using ImportService.Transformer.Field;

namespace ImportService.Transformer.Transaction
{
    class SalesOrderTransformer: XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesOrderTransformer));
        
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException if the entity is not a SalesOrder.
            SalesOrder salesOrder = (SalesOrder)qbEntity;
            //true is add, false is mod
            bool addRq = (salesOrder.TxnID == null)?true:false;
            LOG.Debug("Sales Order ref number: {0}; request Id: {1}; add (true/false): {2}", 
                salesOrder.RefNumber, salesOrder.RequestId, addRq);
            
            XmlElement sales = xmlDoc.CreateElement (addRq ? "SalesOrderAddRq" : "SalesOrderModRq");
            sales.SetAttribute ("requestID", salesOrder.RequestId);
            
            // The body element collects every child in call order, so moving a call changes its
            // position in the XML.
            XmlElement SalesOrderAdd = xmlDoc.CreateElement (addRq ? "SalesOrderAdd" : "SalesOrderMod");
            // The defMacro attribute is set only on add requests that carry custom fields. It
            // takes the first 23 characters of a new GUID in default format, for example
            // "IMPORTID:" followed by "xxxxxxxx-xxxx-xxxx-xxxx", so each call gets a fresh value.
            if(salesOrder.CustomFields!=null && addRq)
                SalesOrderAdd.SetAttribute("defMacro", "IMPORTID:" + Guid.NewGuid().ToString().Substring(0,23));
            sales.AppendChild (SalesOrderAdd);
            // On add TxnID is null, because that is exactly how addRq was decided.
            AppendStringWoCheck (xmlDoc, SalesOrderAdd, "TxnID", salesOrder.TxnID, 1, job, ImportConstants.ERROR_LOG);
            AppendStringWoCheck (xmlDoc, SalesOrderAdd, "EditSequence", salesOrder.EditSequence, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, SalesOrderAdd, "CustomerRef", salesOrder.Customer, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, SalesOrderAdd, "ClassRef", salesOrder.Class, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, SalesOrderAdd, "TemplateRef", salesOrder.Template, 3, job, ImportConstants.ERROR_LOG);
            AppendDate (xmlDoc, SalesOrderAdd, "TxnDate", salesOrder.TxnDate, 1, job, ImportConstants.ERROR_LOG);
            
            //According to SDK spec: "30 The sales order transaction number (aka the Ref No.). When adding or modifying, 
            //the QuickBooks QuickBooks user interface can automatically generate TxnID, so this field is optional."
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString (xmlDoc, SalesOrderAdd, "RefNumber", salesOrder.RefNumber, 11, 1, job, ImportConstants.ERROR_LOG);

            // FieldAddrTransformer may return null, and in that case no address element is
            // appended. The same holds for the ship address below.
            XmlElement BillAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, "BillAddress", salesOrder.BillAddr);
            if(BillAddr != null)
                SalesOrderAdd.AppendChild(BillAddr);

            XmlElement ShipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, "ShipAddress", salesOrder.ShipAddr);
            if(ShipAddr != null)
                SalesOrderAdd.AppendChild(ShipAddr);

            AppendStringWoCheck (xmlDoc, SalesOrderAdd, "PONumber", salesOrder.PONumber, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, SalesOrderAdd, "TermsRef", salesOrder.Terms, 1, job, ImportConstants.ERROR_LOG);
            AppendDate (xmlDoc, SalesOrderAdd, "DueDate", salesOrder.DueDate, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, SalesOrderAdd, "SalesRepRef", salesOrder.SalesRep, 1, job, ImportConstants.ERROR_LOG);
            AppendString (xmlDoc, SalesOrderAdd, "FOB", salesOrder.FOB, 13, 1, job, ImportConstants.ERROR_LOG);
            AppendDate (xmlDoc, SalesOrderAdd, "ShipDate", salesOrder.ShipDate, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, SalesOrderAdd, "ShipMethodRef", salesOrder.ShipMethod, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, SalesOrderAdd, "ItemSalesTaxRef", salesOrder.ItemSalesTax, 1, job, ImportConstants.ERROR_LOG);
            
            AppendStringWoCheck (xmlDoc, SalesOrderAdd, "IsManuallyClosed", salesOrder.IsManuallyClosed, 1, job, ImportConstants.ERROR_LOG);
            AppendString (xmlDoc, SalesOrderAdd, "Memo", salesOrder.Memo, 4095, 1, job, ImportConstants.ERROR_LOG);
            AppendRef (xmlDoc, SalesOrderAdd, "CustomerMsgRef", salesOrder.CustomerMsg, 1, job, ImportConstants.ERROR_LOG);
            AppendStringWoCheck (xmlDoc, SalesOrderAdd, "IsToBePrinted", salesOrder.IsToBePrinted, 1, job, ImportConstants.ERROR_LOG);
            AppendStringWoCheck (xmlDoc, SalesOrderAdd, "IsToBeEmailed", salesOrder.IsToBeEmailed, 6, job, ImportConstants.ERROR_LOG);
            // IsTaxIncluded is written only when tax-inclusive pricing is on for the job. It
            // passes SALE_ORDER_TAX_INCLUDED instead of ERROR_LOG as the last argument.
            if (BuilderUtils.IsTaxInclusiveOn(job))
                AppendStringWoCheck (xmlDoc, SalesOrderAdd, "IsTaxIncluded", salesOrder.IsTaxIncluded, 6, job, ImportConstants.SALE_ORDER_TAX_INCLUDED);
            
            // The customer sales tax code is sent only when the job reports customer tax codes in
            // use.
            if (BuilderUtils.IsUsingCustomerTaxCode(job))
                AppendRef (xmlDoc, SalesOrderAdd, "CustomerSalesTaxCodeRef", salesOrder.CustomerSalesTaxCode, 1, job, ImportConstants.ERROR_LOG);
            
            AppendString (xmlDoc, SalesOrderAdd, "Other", salesOrder.Other, 29, 6, job, ImportConstants.ERROR_LOG);
            
            // ExchangeRate is emitted only when multi-currency is on. Otherwise the file's value
            // is ignored.
            if (BuilderUtils.IsMultiCurrencyOn(job))
                AppendString (xmlDoc, SalesOrderAdd, "ExchangeRate", salesOrder.ExchangeRate, 15, 8, job, ImportConstants.ERROR_LOG);

            salesOrder.SalesLines?.ForEach(delegate (SalesLine salesLine) {
                // The element name depends on the line's item. For example, a line whose Item has
                // isGroup true on a modify request becomes SalesOrderLineGroupMod, while a null
                // Item falls back to SalesOrderLineAdd or SalesOrderLineMod. The addRq flag is
                // passed on so the line builder can match the request type.
                string lineElementName = (salesLine.Item!=null && salesLine.Item.isGroup)?
                    (addRq ? "SalesOrderLineGroupAdd" : "SalesOrderLineGroupMod")
                    : (addRq ? "SalesOrderLineAdd" : "SalesOrderLineMod");
                XmlElement lineElement = SalesLineTransformer.BuildElement(job, xmlDoc, lineElementName, salesLine, addRq);
                SalesOrderAdd.AppendChild(lineElement);
            });

            // Every separate group line is written as a line-group element that switches between add
            // and modify, and comes after all ordinary lines.
            salesOrder.SalesItemGroupLines?.ForEach(delegate (SalesGroupLine salesGroupLine) {
                // Unlike the ordinary lines, SalesGroupLineTransformer receives no addRq flag.
                // Only the element name tells it whether this is an add or a modify.
                XmlElement groupLineElement = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? "SalesOrderLineGroupAdd" : "SalesOrderLineGroupMod", salesGroupLine);
                SalesOrderAdd.AppendChild(groupLineElement);
            });
            
            LOG.Debug("Finish Sales Order ref number: {0}", salesOrder.RefNumber);

            // The caller must insert the returned element into xmlDoc itself. CreateElement only
            // makes it owned by the document.
            return sales;
        }
    }
}
