/*
 * Builds one XML request element for an Estimate inside a caller-supplied XmlDocument. Whether the
 * entity already has a TxnID selects the add or modify form, and that one flag picks the request
 * name, the body name, RefNumber handling and every line element name. Header fields, the bill and
 * ship addresses, setting-dependent tax and currency fields, then sales lines and group lines are
 * appended in that order to the body, which is the only child of the returned request element.
 */
using System.Xml;
using ImportService.Transformer.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
    class EstimateTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(EstimateTransformer));

        /// <summary>
        /// Casts qbEntity to Estimate, so another entity type throws InvalidCastException. The
        /// result is created by xmlDoc but not attached to it; placing it is left to the caller.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            var Estimate = (Dalteren.PRIVERIO.Estimate)qbEntity;

            // Example: a null TxnID gives the add request and add body names, and a set TxnID
            // gives the modify names.
            bool addRq = (Estimate.TxnID == null);
            LOG.Debug("Build {0} {1} {2} :", Estimate.RefNumber, Estimate.RequestId, addRq);

            var SalesOrderRqElement = xmlDoc.CreateElement(addRq ? QBUtils.EstimateAddRq : QBUtils.EstimateModRq);
            SalesOrderRqElement.SetAttribute("requestID", Estimate.RequestId);

            var EstimateAdd = xmlDoc.CreateElement(addRq ? QBUtils.EstimateAdd : QBUtils.EstimateMod);
            // The key is "CustomField" followed by the first 23 characters of a new GUID's
            // hyphenated text, which are its first four groups with their hyphens. That makes 34
            // characters that differ on each call. Only add requests carrying custom fields get
            // it.
            if (Estimate.CustomFields != null & addRq) EstimateAdd.SetAttribute("optIDKey", "CustomField" + System.Guid.NewGuid().ToString().Substring(0, 23));
            SalesOrderRqElement.AppendChild(EstimateAdd);

            AppendStringWoCheck(xmlDoc, EstimateAdd, "TxnID", Estimate.TxnID, 1, job, "1.0");
            AppendStringWoCheck(xmlDoc, EstimateAdd, "EditSequence", Estimate.EditSequence, 1, job, "1.0");
            AppendRef(xmlDoc, EstimateAdd, "CustomerRef", Estimate.Customer, 1, job, "1.0");
            AppendRef(xmlDoc, EstimateAdd, "ClassRef", Estimate.Class, 1, job, "1.0");
            AppendRef(xmlDoc, EstimateAdd, "TemplateRef", Estimate.Template, 3, job, "1.0");
            AppendDate(xmlDoc, EstimateAdd, "TxnDate", Estimate.TxnDate, 1, job, "1.0");
            // Modify requests always carry RefNumber. An add carries it only with
            // ApplyTxnNoFromFile on, so with that setting off a new estimate has no RefNumber
            // element.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq) AppendString(xmlDoc, EstimateAdd, "RefNumber", Estimate.RefNumber, 11, 1, job, "1.0");


            // A null from the address builder means no address element is added.
            var BillAddressElement = FieldAddrTransformer.BuildElement(job, xmlDoc, "BillAddress", Estimate.BillAddr);
            if (BillAddressElement != null) EstimateAdd.AppendChild(BillAddressElement);
            var ShipAddressElement = FieldAddrTransformer.BuildElement(job, xmlDoc, "ShipAddress", Estimate.ShipAddr);
            if (ShipAddressElement != null) EstimateAdd.AppendChild(ShipAddressElement);

            AppendStringWoCheck(xmlDoc, EstimateAdd, "IsActive", Estimate.IsActive, 1, job, "1.0");
            AppendStringWoCheck(xmlDoc, EstimateAdd, "PONumber", Estimate.PONumber, 1, job, "1.0");
            AppendRef(xmlDoc, EstimateAdd, "TermsRef", Estimate.Terms, 1, job, "1.0");
            AppendDate(xmlDoc, EstimateAdd, "DueDate", Estimate.DueDate, 1, job, "1.0");
            AppendRef(xmlDoc, EstimateAdd, "SalesRepRef", Estimate.SalesRep, 1, job, "1.0");
            AppendString(xmlDoc, EstimateAdd, "FOB", Estimate.FOB, 13, 1, job, "1.0");
            AppendRef(xmlDoc, EstimateAdd, "ItemSalesTaxRef", Estimate.ItemSalesTax, 1, job, "1.0");
            AppendString(xmlDoc, EstimateAdd, "Memo", Estimate.Memo, 4095, 1, job, "1.0");
            AppendRef(xmlDoc, EstimateAdd, "CustomerMsgRef", Estimate.CustomerMsg, 1, job, "1.0");
            AppendStringWoCheck(xmlDoc, EstimateAdd, "IsToBeEmailed", Estimate.IsToBeEmailed, 6, job, "1.0");

            // These elements exist only when their job setting, checked through BuilderUtils, is
            // on; otherwise the entity value is ignored. IsTaxIncluded is appended without the
            // version argument the other calls pass.
            if (BuilderUtils.IsTaxInclusiveOn(job)) AppendStringWoCheck(xmlDoc, EstimateAdd, "IsTaxIncluded", Estimate.IsTaxIncluded, 6, job);
            if (BuilderUtils.IsUsingCustomerTaxCode(job)) AppendRef(xmlDoc, EstimateAdd, "CustomerSalesTaxCodeRef", Estimate.CustomerSalesTaxCode, 1, job, "1.0");
            AppendString(xmlDoc, EstimateAdd, "Other", Estimate.Other, 29, 6, job, "1.0");
            if (BuilderUtils.IsMultiCurrencyOn(job)) AppendString(xmlDoc, EstimateAdd, "ExchangeRate", Estimate.ExchangeRate, 15, 8, job, "1.0");
            Estimate.SalesLines?.ForEach(salesLine => {
                if (salesLine != null)
                {
                    // An item flagged isGroup gives the group-line name, and a null or non-group
                    // item gives the plain line name. Each name is in add or modify form according
                    // to addRq, which SalesLineTransformer also receives. Null lines are skipped.
                    var SalesName = salesLine.Item != null && salesLine.Item.isGroup ? (addRq ? QBUtils.EstimateLineGroupAdd : QBUtils.EstimateLineGroupMod)
                                                                                     : (addRq ? QBUtils.EstimateLineAdd : QBUtils.EstimateLineMod);
                    var invLine = SalesLineTransformer.BuildElement(job, xmlDoc, SalesName, salesLine, addRq);
                    // Append
                    EstimateAdd.AppendChild(invLine);
                }
            });

            // Group lines are emitted with the add or modify group-line name to match the
            // request, and nulls are not filtered here.
            Estimate.SalesGroupLines?.ForEach(salesGroupLine => {
                var invLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? QBUtils.EstimateLineGroupAdd : QBUtils.EstimateLineGroupMod, salesGroupLine);
                // Append
                EstimateAdd.AppendChild(invLine);
            });

            LOG.Debug("End Build {0}", Estimate.RefNumber);
            return SalesOrderRqElement;
        }
    }
}
