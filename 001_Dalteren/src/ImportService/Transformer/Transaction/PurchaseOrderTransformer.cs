/*
 * Turns a purchase order into an add or modify request element, choosing add when TxnID is null.
 * BuildXML appends header fields, then the two addresses, then the fields gated by tax and
 * currency features, then the line elements, in that order. Each expense item line is built by
 * BuildElement in this class, and each group line is built by SalesGroupLineTransformer. The
 * element name chosen in BuildXML and the field set written by BuildElement both depend on the
 * same Item.isGroup test, so the two must stay in step. Feature checks go through BuilderUtils
 * with the job, so one order can yield different XML under different job settings.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class PurchaseOrderTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(PurchaseOrderTransformer));
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException when the entity is not a PurchaseOrder.
            PurchaseOrder purchaseOrder = (PurchaseOrder)qbEntity;

            var addRq = purchaseOrder.TxnID == null;
            LOG.Debug("Obj={0} RequestId={1} Add={2}", purchaseOrder.RefNumber, purchaseOrder.RequestId, addRq);

            XmlElement rsXML = xmlDoc.CreateElement(addRq ? QBConst.PurchaseOrderAddRqXML
                                                          : QBConst.PurchaseOrderModRqXML);
            rsXML.SetAttribute(QBConst.requestIDXML, purchaseOrder.RequestId);

            var PurchaseOrderAdd = xmlDoc.CreateElement(addRq ? QBConst.PurchaseOrderAddXML
                                                              : QBConst.PurchaseOrderModXML);
            // The macro attribute is set only on add requests that have custom fields. Its value
            // is CustomFieldsMacroName followed by RequestId; for example, RequestId "7" gives
            // CustomFieldsMacroName + "7". Macros from different requests therefore differ
            // whenever their RequestIds differ.
            if (purchaseOrder.CustomFields != null && addRq)
            {
                PurchaseOrderAdd.SetAttribute(QBConst.defMacroXML,
                        QBConst.CustomFieldsMacroName + purchaseOrder.RequestId);
            }
            rsXML.AppendChild(PurchaseOrderAdd);

            AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, QBConst.TxnIDXML, purchaseOrder.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, QBConst.EditSequenceXML, purchaseOrder.EditSequence, 1, job);
            AppendRef(xmlDoc, PurchaseOrderAdd, QBConst.VendorRefXML, purchaseOrder.Vendor, 1, job);
            AppendRef(xmlDoc, PurchaseOrderAdd, QBConst.ClassRefXML, purchaseOrder.Class, 1, job);

            AppendRef(xmlDoc, PurchaseOrderAdd, QBConst.InventorySiteRefXML, purchaseOrder.InventorySite, 10, job);
            AppendRef(xmlDoc, PurchaseOrderAdd, QBConst.ShipToEntityRefXML, purchaseOrder.ShipToEntity, 1, job);
            AppendRef(xmlDoc, PurchaseOrderAdd, QBConst.TemplateRefXML, purchaseOrder.Template, 3, job);

            AppendDate(xmlDoc, PurchaseOrderAdd, QBConst.TxnDateXML, purchaseOrder.TxnDate, 1, job);
            // RefNumber is always sent on modify, but on add only when ApplyTxnNoFromFile is set.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            {
                AppendString(xmlDoc, PurchaseOrderAdd, QBConst.RefNumberXML, purchaseOrder.RefNumber, 11, 1, job);
            }

            
            {
                // The vendor address is appended only when IsQualifiedRef accepts the built
                // element. The ship address below is appended whenever its builder returns
                // non-null.
                var VendorAddress = FieldAddrTransformer.BuildElement(job, xmlDoc, QBConst.VendorAddressXML, purchaseOrder.VendorAddress);
                if (XMLTransformer.IsQualifiedRef(VendorAddress,
                    1, job))
                {
                    PurchaseOrderAdd.AppendChild(VendorAddress);
                }
            }
            {
                var ShipAddress = FieldAddrTransformer.BuildElement(job, xmlDoc, QBConst.ShipAddrXML, purchaseOrder.ShipAddr);
                if (ShipAddress != null)
                {
                    PurchaseOrderAdd.AppendChild(ShipAddress);
                }
            }

            AppendRef(xmlDoc, PurchaseOrderAdd, QBConst.TermsRefXML, purchaseOrder.Terms, 1, job);
            AppendDate(xmlDoc, PurchaseOrderAdd, QBConst.DueDateXML, purchaseOrder.DueDate, 1, job);
            // When ExpectedDate is null, DueDate is used in its place, so the same date can appear
            // in both elements.
            AppendDate(xmlDoc, PurchaseOrderAdd, QBConst.ExpectedDateXML, purchaseOrder.ExpectedDate != null ? purchaseOrder.ExpectedDate : purchaseOrder.DueDate, 1, job);

            AppendRef(xmlDoc, PurchaseOrderAdd, QBConst.ShipMethodRefXML, purchaseOrder.ShipMethod, 1, job);
            AppendString(xmlDoc, PurchaseOrderAdd, QBConst.FOBXML, purchaseOrder.FOB, 13, 1, job);

            AppendString(xmlDoc, PurchaseOrderAdd, QBConst.MemoXML, purchaseOrder.Memo, 4095, 1, job);
            AppendString(xmlDoc, PurchaseOrderAdd, QBConst.VendorMsgXML, purchaseOrder.VendorMsg, 99, 1, job);
            AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, QBConst.IsToBePrintedXML, purchaseOrder.IsToBePrinted,
                1, job);
            AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, QBConst.IsToBeEmailedXML, purchaseOrder.IsToBeEmailed,
                6, job);

            // IsTaxIncluded optional enabled by tax inclusive feature on
            if (BuilderUtils.IsTaxInclusiveOn(job))
            {
                AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, QBConst.IsTaxIncludedXML, purchaseOrder.IsTaxIncluded,
                6, job, QBConst.AvailableOnMoreThanUSVersionOfQB);
            }

            // SalesTaxCodeRef optional tax-enabled and enabled by vendor tax code feature
            if (BuilderUtils.IsUsingVendorTaxCode(job))
            {
                AppendRef(xmlDoc, PurchaseOrderAdd, QBConst.SalesTaxCodeRefXML, purchaseOrder.SalesTaxCode, 6, job
                    , QBConst.AvailableOnMoreThanUSVersionOfQB);
            }

            AppendString(xmlDoc, PurchaseOrderAdd, QBConst.Other1XML, purchaseOrder.Other1, 25, 6, job);
            AppendString(xmlDoc, PurchaseOrderAdd, QBConst.Other2XML, purchaseOrder.Other2, 29, 6, job);
            
            // ExchangeRate optional enabled by multicurrency feature on
            if (BuilderUtils.IsMultiCurrencyOn(job))
            {
                AppendString(xmlDoc, PurchaseOrderAdd, QBConst.ExchangeRateXML, purchaseOrder.ExchangeRate,
                    15, 8, job);
            }

            // A null line list is skipped. Lines are appended in list order after every header
            // field.
            if (purchaseOrder.ExpenseItemLines != null)
            {
                purchaseOrder.ExpenseItemLines.ForEach(itemLine =>
                {
                    // For example, a group item on add gives PurchaseOrderAddGroupLineXML and a
                    // group item on modify gives PurchaseOrderModGroupLineXML. A null or non-group
                    // item gives the add or modify item line name.
                    string ItemName = (itemLine.Item != null && itemLine.Item.isGroup) ?
                    addRq ? QBConst.PurchaseOrderAddGroupLineXML :
                    QBConst.PurchaseOrderModGroupLineXML :
                    addRq ? QBConst.PurchaseOrderAddItemLineXML :
                    QBConst.PurchaseOrderModItemLineXML;

                    // BuildElement repeats the isGroup test, so a group item gets the group field
                    // set under the group element name chosen above.
                    var ItemLineAdd = BuildElement(job, xmlDoc, ItemName, itemLine, addRq);
                    PurchaseOrderAdd.AppendChild(ItemLineAdd);
                });
            }

            // Every group line in this list uses the add or modify group line element name to
            // match the request.
            if (purchaseOrder.ExpenseItemGroupLines != null)
            {
                purchaseOrder.ExpenseItemGroupLines.ForEach(itemGroupLine =>
                {
                    var ItemGroupLineAdd = SalesGroupLineTransformer.BuildElement(job, xmlDoc, addRq ? QBConst.PurchaseOrderAddGroupLineXML : QBConst.PurchaseOrderModGroupLineXML, itemGroupLine);
                    PurchaseOrderAdd.AppendChild(ItemGroupLineAdd);
                });
            }

            LOG.Debug("Completed Obj={0}", purchaseOrder.RefNumber);
            return rsXML;
        }

        /// <summary>
        /// Builds one unattached line element named elementName. A group item gets only the line
        /// ID, group ref, quantity, unit of measure, site location and custom fields. Any other
        /// item, including a null one, gets the full item line fields.
        /// </summary>
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName,
                                PurchaseOrderFieldExpenseItemLine expenseItemLine, bool isAdd)
        {
            XmlElement rsEle = xmlDoc.CreateElement(elementName);

            if (expenseItemLine.Item != null && expenseItemLine.Item.isGroup)
            {
                // On modify, a null or empty TxnLineID is replaced by "-1"; on add the value
                // passes through unchanged, even when null.
                var TxnLineID = (!isAdd && string.IsNullOrEmpty(expenseItemLine.TxnLineID)) ? "-1" : expenseItemLine.TxnLineID;
                AppendString(xmlDoc, rsEle, QBConst.TxnLineIDXML, TxnLineID, 10, 1, job);
                AppendRef(xmlDoc, rsEle, QBConst.ItemGroupRefXML, expenseItemLine.Item, 1, job);
                // Quantity?.ToString() yields null when Quantity is null, so AppendNumber receives
                // null rather than a number string.
                AppendNumber(xmlDoc, rsEle, QBConst.QuantityXML, expenseItemLine.Quantity?.ToString(), 1, job);
                AppendString(xmlDoc, rsEle, QBConst.UnitOfMeasureXML, expenseItemLine.UnitOfMeasure, 31, 7, job);
                AppendNameRef(xmlDoc, rsEle, QBConst.InventorySiteLocationRefXML, expenseItemLine.InventorySiteLocation, 1, job);


                // Custom fields are appended last, after every standard field of the group line.
                FieldCFTransformer.AppendCF(job, xmlDoc, rsEle, expenseItemLine.CustomFields);
            }
            else
            {
                // Same TxnLineID rule as the group branch: "-1" only on modify when the ID is null
                // or empty.
                var TxnLineID = (!isAdd && string.IsNullOrEmpty(expenseItemLine.TxnLineID)) ? "-1" : expenseItemLine.TxnLineID;
                AppendString(xmlDoc, rsEle, QBConst.TxnLineIDXML, TxnLineID, 10, 1, job);
                AppendRef(xmlDoc, rsEle, QBConst.ItemRefXML, expenseItemLine.Item, 1, job);
                AppendString(xmlDoc, rsEle, QBConst.ManufacturerPartNumberXML, expenseItemLine.ManufacturePartNo, 4095, 1, job);
                AppendString(xmlDoc, rsEle, QBConst.DescXML, expenseItemLine.Description, 4095, 1, job);
                AppendNumber(xmlDoc, rsEle, QBConst.QuantityXML, expenseItemLine.Quantity?.ToString(), 1, job);
                AppendString(xmlDoc, rsEle, QBConst.UnitOfMeasureXML, expenseItemLine.UnitOfMeasure, 31, 7, job);
                AppendNumber(xmlDoc, rsEle, QBConst.RateXML, expenseItemLine.Rate?.ToString(), 1, job);
                AppendRef(xmlDoc, rsEle, QBConst.ClassRefXML, expenseItemLine.FieldClass, 1, job);
                // Rate and Amount are converted the same way, passing null through when unset.
                AppendAmount(xmlDoc, rsEle, QBConst.AmountXML, expenseItemLine.Amount?.ToString(), 1, job);
                AppendNameRef(xmlDoc, rsEle, QBConst.InventorySiteLocationRefXML, expenseItemLine.InventorySiteLocation, 1, job);

                AppendRef(xmlDoc, rsEle, QBConst.CustomerRefXML, expenseItemLine.Customer, 1, job);
                AppendDate(xmlDoc, rsEle, QBConst.ServiceDateXML, expenseItemLine.ServiceDate, 1, job);

                AppendRef(xmlDoc, rsEle, QBConst.SalesTaxCodeRefXML, expenseItemLine.SalesTaxCode, 6, job,
                    QBConst.AvailableOnMoreThanUSVersionOfQB);
                AppendString(xmlDoc, rsEle, QBConst.Other1XML, expenseItemLine.Other1, 29, 6, job);
                AppendString(xmlDoc, rsEle, QBConst.Other2XML, expenseItemLine.Other2, 29, 6, job);

                // As in the group branch, custom fields come after every standard field.
                FieldCFTransformer.AppendCF(job, xmlDoc, rsEle, expenseItemLine.CustomFields);
            }

            // The element is returned unattached, and BuildXML appends it to the request body.
            return rsEle;
        }
    }
}
