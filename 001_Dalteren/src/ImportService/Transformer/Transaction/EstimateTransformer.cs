/*
 * Turns an Estimate entity into one XML request element. A null TxnID selects the add tags and any
 * other value the modify tags, and that one flag steers every later tag choice, including the line
 * tags. Header fields go in through the XMLTransformer helpers, some only when job settings turn
 * on tax-inclusive pricing, customer tax codes or multicurrency. Each sales line and then each
 * sales group line follows, and the outer request element is returned with everything nested
 * inside it.
 */
using System;
using Dalteren.Common;
using ImportService.Helper;
using ImportService.Transformer.Field;
using log4net;
using Dalteren.PRIVERIO;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class EstimateTransformer : XMLTransformer
    {
        static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(EstimateTransformer));

        /// <summary>
        /// qbEntity must be an Estimate, because the cast on the first line throws
        /// InvalidCastException for any other entity. Elements are created from xmlDoc but are only
        /// attached to the returned tree, never to the document itself.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {            
            Estimate estimate = (Estimate)qbEntity;
            // No TxnID gives an add request and any TxnID gives a modify request; both the request
            // tags and the line tags read this flag.
            bool addRq = (estimate.TxnID == null);

            LOG.Debug(DebugMessages.DM_00034, estimate.RefNumber, estimate.RequestId, addRq);

            XmlElement xmlEntityRQ = xmlDoc.CreateElement(addRq ? TagNames.ESTIMATE_ADD_RQ : TagNames.ESTIMATE_MOD_RQ);
            xmlEntityRQ.SetAttribute(TagNames.REQUESTID, estimate.RequestId);

            XmlElement EstimateAdd = xmlDoc.CreateElement(addRq ? TagNames.ESTIMATE_ADD : TagNames.ESTIMATE_MOD);

            if (estimate.CustomFields != null && addRq)
            {
                // Only new estimates that carry custom fields get this attribute. Its value is the
                // marker constant followed by the first 23 characters of a fresh GUID string,
                // which are the first four hyphen-separated groups, so the value differs per
                // request.
                EstimateAdd.SetAttribute(TagNames.METADATA, TagNames.METADATA_NOTTOSYNC + Guid.NewGuid().ToString().Substring(0, 23));
            }

            // The inner element is attached before it is filled, and every append below writes
            // into it, so its children appear in the order of the calls.
            xmlEntityRQ.AppendChild(EstimateAdd);

            XMLTransformer.AppendStringWoCheck(xmlDoc, EstimateAdd, TagNames.TXNID, estimate.TxnID, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendStringWoCheck(xmlDoc, EstimateAdd, TagNames.EDITSEQUENCE, estimate.EditSequence, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);

            XMLTransformer.AppendRef(xmlDoc, EstimateAdd, TagNames.CUSTOMER, estimate.Customer, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, EstimateAdd, TagNames.CLASS, estimate.Class, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, EstimateAdd, TagNames.TEMPLATE, estimate.Template, Constants.QBValue.SIZE_3, job, DebugMessages.DM_00006);
            
            XMLTransformer.AppendDate(xmlDoc, EstimateAdd, TagNames.TXNDATE, estimate.TxnDate, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);

            // A modify request always sends the reference number, but an add request sends it only
            // when the import setting applies numbers from the file. For example, a null TxnID
            // with the setting off leaves the number out.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            {
                XMLTransformer.AppendString(xmlDoc, EstimateAdd, TagNames.PENDING_FOR_REF_NUMBER, estimate.RefNumber, Constants.QBValue.SIZE_11, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            }

            // An address element is attached only when the builder returns one, so a null result
            // adds nothing for that address.
            var XBillAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, TagNames.BILLADDR_IN_ESTIMATE, estimate.BillAddr);
            if (XBillAddr != null)
            {
                EstimateAdd.AppendChild(XBillAddr);
            }

            var XShipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, TagNames.SHIPADDR_IN_ESTIMATE, estimate.ShipAddr);
            if (XShipAddr != null)
            {
                EstimateAdd.AppendChild(XShipAddr);
            }

            XMLTransformer.AppendStringWoCheck(xmlDoc, EstimateAdd, TagNames.ISACTIVE, estimate.IsActive, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendStringWoCheck(xmlDoc, EstimateAdd, TagNames.PONUMBER, estimate.PONumber, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            
            XMLTransformer.AppendRef(xmlDoc, EstimateAdd, TagNames.TERMS, estimate.Terms, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendDate(xmlDoc, EstimateAdd, TagNames.DUEDATE, estimate.DueDate, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, EstimateAdd, TagNames.SALESREP, estimate.SalesRep, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            
            XMLTransformer.AppendString(xmlDoc, EstimateAdd, TagNames.FOB, estimate.FOB, Constants.QBValue.SIZE_13, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, EstimateAdd, TagNames.ITEMSALESTAX, estimate.ItemSalesTax, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);

            XMLTransformer.AppendString(xmlDoc, EstimateAdd, TagNames.MEMO, estimate.Memo, Constants.QBValue.SIZE_4095, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendRef(xmlDoc, EstimateAdd, TagNames.CUSTOMERMSG, estimate.CustomerMsg, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            XMLTransformer.AppendStringWoCheck(xmlDoc, EstimateAdd, TagNames.ISTOBEEMAILED, estimate.IsToBeEmailed, 6, job, DebugMessages.DM_00006);
            // The tax-included flag, the customer tax code and the exchange rate are written only
            // when the matching job feature is on. The tax-included call passes DM_00007 where the
            // other calls pass DM_00006.
            if (BuilderUtils.IsTaxInclusiveOn(job))
            {
                XMLTransformer.AppendStringWoCheck(xmlDoc, EstimateAdd, TagNames.ISTAXINCLUDED, estimate.IsTaxIncluded, 6, job, DebugMessages.DM_00007);
            }
            if (BuilderUtils.IsUsingCustomerTaxCode(job))
            {
                XMLTransformer.AppendRef(xmlDoc, EstimateAdd, TagNames.CUSTOMERSALESTAXCODE, estimate.CustomerSalesTaxCode, Constants.QBValue.SIZE_1, job, DebugMessages.DM_00006);
            }
            XMLTransformer.AppendString(xmlDoc, EstimateAdd, TagNames.OTHER, estimate.Other, Constants.QBValue.SIZE_29, 6, job, DebugMessages.DM_00006);
            
            if(BuilderUtils.IsMultiCurrencyOn(job)) {
                XMLTransformer.AppendString(xmlDoc, EstimateAdd, TagNames.EXCHANGERATE, estimate.ExchangeRate, Constants.QBValue.SIZE_15, 8, job, DebugMessages.DM_00006);
            }

            // Estimate - SalesLines/SalesGroupLines
            estimate.SalesLines?.ForEach(salesLine =>
            {
                if (salesLine != null)
                {
                    // A line whose Item is a group takes the group-line tag, and any other line,
                    // including one with no Item, takes the plain line tag. For example, an add
                    // request with a group item yields ESTIMATEGROUP_LINE_ADD.
                    var salesLineName = salesLine.Item != null && salesLine.Item.isGroup ? (addRq? TagNames.ESTIMATEGROUP_LINE_ADD : TagNames.ESTIMATEGROUP_LINE_MOD) : (addRq ? TagNames.ESTIMATE_LINE_ADD : TagNames.ESTIMATE_LINE_MOD);

                    // addRq is passed on so the line builder follows the same add-or-modify
                    // decision as the header.
                    var xSalesLine = SalesLineTransformer.BuildElement(job, xmlDoc, salesLineName, salesLine, addRq);
                    EstimateAdd.AppendChild(xSalesLine);
                }
            });
            // Existing group lines use the add or modify group tag to match addRq.
            // This loop does not skip null entries.
            estimate.SalesGroupLines?.ForEach(salesGroupLine =>
            {
                var xSalesLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? TagNames.ESTIMATEGROUP_LINE_ADD : TagNames.ESTIMATEGROUP_LINE_MOD, salesGroupLine);
                EstimateAdd.AppendChild(xSalesLine);
            });

            LOG.Debug(DebugMessages.DM_00035, estimate.RefNumber);

            // The outer request element is returned rather than the inner add or modify element,
            // and nothing here attaches it to xmlDoc.
            return xmlEntityRQ;
        }
    }
}
