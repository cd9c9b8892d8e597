/*
 * Builds the XML request element for one sales order, sending an add request when the entity has
 * no TxnID and a modify request otherwise. BuildXML creates the root with the RequestId attribute
 * and one body element, then writes header fields through the inherited Append helpers. It inserts
 * address blocks built by FieldAddrTransformer, then appends line elements produced by
 * SalesLineTransformer and SalesGroupLineTransformer. Several fields are written only when
 * BuilderUtils reports the matching setting for the job. Children are appended in call order, so
 * reordering calls reorders the output, and the returned root is not attached to xmlDoc.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class SalesOrderTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesOrderTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            SalesOrder entity = (SalesOrder)qbEntity;

            // A null TxnID selects Add names throughout, including for lines, which receive addRq
            // as well.
            var addRq = (entity.TxnID == null);

            LOG.Debug("BuildXML - Refnumber:{0} RequestId:{1} addRq:{2}", entity.RefNumber, entity.RequestId, addRq);

            XmlElement rootNode = xmlDoc.CreateElement(addRq ? Qbxml.SalesOrderAddRq : Qbxml.SalesOrderModRq);
            rootNode.SetAttribute(Qbxml.RequestIDAttr, entity.RequestId);

            XmlElement SalesOrderAdd = xmlDoc.CreateElement(addRq ? Qbxml.SalesOrderAdd : Qbxml.SalesOrderMod);
            // If this is AddRq and there are custom fields applied,
            // need to set the CustomFieldSaleTransactionLineID attribute
            if (entity.CustomFields != null && addRq)
            {
                // The attribute is set only on add requests with a non-null CustomFields list. Its
                // value is a fixed prefix plus the first 23 characters of a new Guid. In the
                // default 36-character form of 8-4-4-4-12 hex groups, those 23 characters cover
                // the first four groups and their three hyphens (8+4+4+4+3), so each call yields a
                // different value.
                SalesOrderAdd.SetAttribute(Qbxml.CustomFieldSaleTransactionLineIDAttr,
                    "PlzChng" + Guid.NewGuid().ToString().Substring(0, 23));
            }
            rootNode.AppendChild(SalesOrderAdd);

            AppendStringWoCheck(xmlDoc, SalesOrderAdd, Qbxml.TxnID, entity.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, SalesOrderAdd, Qbxml.EditSequence, entity.EditSequence, 1, job);
            AppendRef(xmlDoc, SalesOrderAdd, Qbxml.CustomerRef, entity.Customer, 1, job);
            AppendRef(xmlDoc, SalesOrderAdd, Qbxml.ClassRef, entity.Class, 1, job);
            AppendRef(xmlDoc, SalesOrderAdd, Qbxml.TemplateRef, entity.Template, 3, job);
            AppendDate(xmlDoc, SalesOrderAdd, Qbxml.TxnDate, entity.TxnDate, 1, job);
            // RefNumber goes into every modify request, but into an add request only when
            // ApplyTxnNoFromFile is set.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString(xmlDoc, SalesOrderAdd, Qbxml.RefNumber, entity.RefNumber, 11, 1, job);
            // An address element is appended only when FieldAddrTransformer returns one; a null
            // result leaves that address out of the request.
            XmlElement BillAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, Qbxml.BillAddr, entity.BillAddr);
            if (BillAddr != null)
                SalesOrderAdd.AppendChild(BillAddr);
            XmlElement ShipAddr = FieldAddrTransformer.BuildElement(job, xmlDoc, Qbxml.ShipAddr, entity.ShipAddr);
            if (ShipAddr != null)
                SalesOrderAdd.AppendChild(ShipAddr);
            AppendStringWoCheck(xmlDoc, SalesOrderAdd, Qbxml.PONumber, entity.PONumber, 1, job);
            AppendRef(xmlDoc, SalesOrderAdd, Qbxml.TermsRef, entity.Terms, 1, job);
            AppendDate(xmlDoc, SalesOrderAdd, Qbxml.DueDate, entity.DueDate, 1, job);
            AppendRef(xmlDoc, SalesOrderAdd, Qbxml.SalesRepRef, entity.SalesRep, 1, job);
            AppendString(xmlDoc, SalesOrderAdd, Qbxml.FOB, entity.FOB, Constants.QB_STRING_LENGTH_13, 1, job);
            AppendDate(xmlDoc, SalesOrderAdd, Qbxml.ShipDate, entity.ShipDate, 1, job);
            AppendRef(xmlDoc, SalesOrderAdd, Qbxml.ShipMethodRef, entity.ShipMethod, 1, job);
            AppendRef(xmlDoc, SalesOrderAdd, Qbxml.ItemSalesTaxRef, entity.ItemSalesTax, 1, job);
            AppendStringWoCheck(xmlDoc, SalesOrderAdd, Qbxml.IsManuallyClosed, entity.IsManuallyClosed, 1, job);
            AppendString(xmlDoc, SalesOrderAdd, Qbxml.Memo, entity.Memo, Constants.QB_STRING_LENGTH_4095, 1, job);
            AppendRef(xmlDoc, SalesOrderAdd, Qbxml.CustomerMsgRef, entity.CustomerMsg, 1, job);
            AppendStringWoCheck(xmlDoc, SalesOrderAdd, Qbxml.IsToBePrinted, entity.IsToBePrinted, 1, job);
            AppendStringWoCheck(xmlDoc, SalesOrderAdd, Qbxml.IsToBeEmailed, entity.IsToBeEmailed, 6, job);
            // IsTaxIncluded, CustomerSalesTaxCodeRef and ExchangeRate each depend on a
            // BuilderUtils check for the job, so the same entity can produce different requests
            // under different jobs.
            if (BuilderUtils.IsTaxInclusiveOn(job))
                AppendStringWoCheck(xmlDoc, SalesOrderAdd, Qbxml.IsTaxIncluded, entity.IsTaxIncluded, 6, job);
            if (BuilderUtils.IsUsingCustomerTaxCode(job))
                AppendRef(xmlDoc, SalesOrderAdd, Qbxml.CustomerSalesTaxCodeRef, entity.CustomerSalesTaxCode, 1, job);
            AppendString(xmlDoc, SalesOrderAdd, Qbxml.Other, entity.Other, Constants.QB_STRING_LENGTH_29, 6, job);
            if (BuilderUtils.IsMultiCurrencyOn(job))
                AppendString(xmlDoc, SalesOrderAdd, Qbxml.ExchangeRate, entity.ExchangeRate, 15, 8, job);

            // SalesLineAdd
            if (entity.SalesLines != null)
            {
                entity.SalesLines.ForEach(delegate(SalesLine salesLine)
                {
                    string salesLineAddX;
                    // A line whose Item is flagged isGroup gets the group line name, while a line
                    // with no Item or a non-group Item gets the plain line name. For example, a
                    // group item in an add request yields SalesOrderLineGroupAdd, and the same
                    // line with a null Item yields SalesOrderLineAdd.
                    if (salesLine.Item != null && salesLine.Item.isGroup)
                        salesLineAddX = (addRq) ? Qbxml.SalesOrderLineGroupAdd : Qbxml.SalesOrderLineGroupMod;
                    else
                        salesLineAddX = (addRq) ? Qbxml.SalesOrderLineAdd : Qbxml.SalesOrderLineMod;

                    // addRq is passed on so the line builder follows the same add or modify choice
                    // as the header.
                    XmlElement SalesLineAdd = Field.SalesLineTransformer.BuildElement(job, xmlDoc, salesLineAddX, salesLine, addRq);
                    SalesOrderAdd.AppendChild(SalesLineAdd);
                });
            }

            // SalesItemGroupLineAdd
            if (entity.SalesItemGroupLines != null)
            {
                // Group lines here use the Add or Mod element name to match the request, and are
                // appended after all sales lines.
                entity.SalesItemGroupLines.ForEach(delegate(SalesGroupLine salesGroupLine)
                {
                    XmlElement SalesItemGroupLineAdd = Field.SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? Qbxml.SalesOrderLineGroupAdd : Qbxml.SalesOrderLineGroupMod, salesGroupLine);
                    SalesOrderAdd.AppendChild(SalesItemGroupLineAdd);
                });
            }
            LOG.Debug("BuildXML - Refnumber:{0}", entity.RefNumber);

            return rootNode;
        }
    }
}
