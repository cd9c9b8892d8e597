/*
 * Builds the XML add or modify request for one purchase order, including its expense item lines
 * and group lines. BuildXML picks add or modify from whether the order has a transaction id. It
 * writes header fields in a fixed order and adds some of them only when job settings allow. It
 * then appends each expense item line, built here by BuildElement, followed by each group line,
 * built by SalesGroupLineTransformer. BuildElement writes a short field set for lines whose item
 * is a group and a full field set otherwise. Both methods return elements created by the given
 * document but not attached to it; BuildXML attaches the line elements to its own inner element.
 */
namespace ImportService.Transformer.Transaction
{
    using System;
    using System.Xml;
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using ImportService.Transformer.Field;
    using Helper;

    /// <summary>
    /// Holds no state beyond the logger; the Append and IsQualifiedRef helpers come from
    /// XMLTransformer.
    /// </summary>
    class PurchaseOrderTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(PurchaseOrderTransformer));

        /// <summary>
        /// The entity must be a PurchaseOrder, or the cast throws.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            PurchaseOrder purchaseOrder = (PurchaseOrder)qbEntity;
            // A null TxnID means a new order and an add request; any other value gives a modify
            // request.
            bool addRq = purchaseOrder.TxnID == null;
            LOG.Debug("BuildXML: TxnNo={0}, RequestId={1}, Add={2}", purchaseOrder.RefNumber, purchaseOrder.RequestId, addRq);
            XmlElement root = xmlDoc.CreateElement(addRq ? XMLConstants.ELEMENT_PurchaseOrderAddRq : XMLConstants.ELEMENT_PurchaseOrderModRq);
            root.SetAttribute(XMLConstants.ELEMENT_ATTRIBUTE_requestID, purchaseOrder.RequestId);
            // PurchaseOrderAdd/Mod
            XmlElement PurchaseOrderAdd = xmlDoc.CreateElement(addRq ? XMLConstants.ELEMENT_PurchaseOrderAdd : XMLConstants.ELEMENT_PurchaseOrderMod);
            // The defMacro attribute, "IDKEY:" plus the request id, is set only when adding an
            // order that has custom fields.
            if (purchaseOrder.CustomFields != null && addRq) PurchaseOrderAdd.SetAttribute(XMLConstants.ELEMENT_ATTRIBUTE_defMacro, "IDKEY:" + purchaseOrder.RequestId);
            root.AppendChild(PurchaseOrderAdd);

            // TxnID
            AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_TxnID, purchaseOrder.TxnID, 1, job, job.messages);
            // EditSequence
            AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_EditSequence, purchaseOrder.EditSequence, 1, job, job.messages);
            // VendorRef
            AppendRef(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_VendorRef, purchaseOrder.Vendor, 1, job, job.messages);
            // ClassRef
            AppendRef(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_ClassRef, purchaseOrder.Class, 1, job, job.messages);
            // InventorySiteRef
            AppendRef(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_InventorySiteRef, purchaseOrder.InventorySite, 10, job, job.messages);
            // ShipToEntityRef
            AppendRef(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_ShipToEntityRef, purchaseOrder.ShipToEntity, 1, job, job.messages);
            // TemplateRef
            AppendRef(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_TemplateRef, purchaseOrder.Template, 3, job, job.messages);
            // TxnDate
            AppendDate(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_TxnDate, purchaseOrder.TxnDate, 1, job, job.messages);
            // RefNumber
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq) AppendString(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_RefNumber, purchaseOrder.RefNumber, 11, 1, job, job.messages);
            // VendorAddress
            XmlElement venderAddress = FieldAddrTransformer.BuildElement(job, xmlDoc, XMLConstants.ELEMENT_VendorAddress, purchaseOrder.VendorAddress);
            // The vendor address is kept only if IsQualifiedRef accepts the built element.
            if (IsQualifiedRef(venderAddress, 1, job, job.messages)) PurchaseOrderAdd.AppendChild(venderAddress);
            // ShipAddress
            XmlElement shipAddress = FieldAddrTransformer.BuildElement(job, xmlDoc, XMLConstants.ELEMENT_ShipAddress, purchaseOrder.ShipAddr);
            // The ship address needs only a non-null element. After it, ExpectedDate falls back to
            // DueDate when missing, so an order with only a due date sends that date in both
            // fields.
            if (shipAddress != null) PurchaseOrderAdd.AppendChild(shipAddress);
            // TermsRef   
            AppendRef(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_TermsRef, purchaseOrder.Terms, 1, job, job.messages);
            // DueDate
            AppendDate(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_DueDate, purchaseOrder.DueDate, 1, job, job.messages);
            // ExpectedDate
            AppendDate(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_ExpectedDate, purchaseOrder.ExpectedDate == null ? purchaseOrder.DueDate : purchaseOrder.ExpectedDate, 1, job, job.messages);
            // ShipMethodRef
            AppendRef(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_ShipMethodRef, purchaseOrder.ShipMethod, 1, job, job.messages);
            // FOB
            AppendString(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_FOB, purchaseOrder.FOB, 13, 1, job, job.messages);
            // Memo
            AppendString(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_Memo, purchaseOrder.Memo, 4095, 1, job, job.messages);
            // VendorMsg
            AppendString(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_VendorMsg, purchaseOrder.VendorMsg, 99, 1, job, job.messages);
            // IsToBePrinted
            AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_IsToBePrinted, purchaseOrder.IsToBePrinted, 1, job, job.messages);
            // IsToBeEmailed
            AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_IsToBeEmailed, purchaseOrder.IsToBeEmailed, 6, job, job.messages);
            // IsTaxIncluded and the header SalesTaxCodeRef are written only when their job
            // settings are on. These two calls pass XMLConstants.QBOSDK_130 where other calls pass
            // job.messages.
            if (BuilderUtils.IsTaxInclusiveOn(job)) AppendStringWoCheck(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_IsTaxIncluded, purchaseOrder.IsTaxIncluded, 6, job, XMLConstants.QBOSDK_130);
            if (BuilderUtils.IsUsingVendorTaxCode(job)) AppendRef(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_SalesTaxCodeRef, purchaseOrder.SalesTaxCode, 6, job, XMLConstants.QBOSDK_130);

            // Other1
            AppendString(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_Other1, purchaseOrder.Other1, 25, 6, job, job.messages);
            // Other2
            AppendString(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_Other2, purchaseOrder.Other2, 29, 6, job, job.messages);

            // ExchangeRate
            if (BuilderUtils.IsMultiCurrencyOn(job)) AppendString(xmlDoc, PurchaseOrderAdd, XMLConstants.ELEMENT_ExchangeRate, purchaseOrder.ExchangeRate, 15, 8, job, job.messages);

            // ExpenseItemLine
            purchaseOrder.ExpenseItemLines?
                .ForEach(itemLine =>
                {
                    // Chooses the line element name. A group item gives
                    // PurchaseOrderExpenseGroupItemLineAdd when adding and
                    // PurchaseOrderExpenseGroupLineAdd when modifying. Any other line, including
                    // one with a null Item, gives PurchaseOrderExpenseItemLineAdd or
                    // PurchaseOrderExpenseItemLineMod.
                    String itemElementType = itemLine.Item != null && itemLine.Item.isGroup ? (addRq ? XMLConstants.ELEMENT_PurchaseOrderExpenseGroupItemLineAdd : XMLConstants.ELEMENT_PurchaseOrderExpenseGroupLineAdd) : (addRq ? XMLConstants.ELEMENT_PurchaseOrderExpenseItemLineAdd : XMLConstants.ELEMENT_PurchaseOrderExpenseItemLineMod);
                    // BuildElement uses the same group test to pick which fields go under this
                    // name.
                    XmlElement expenseItemLine = BuildElement(job, xmlDoc, itemElementType, itemLine, addRq);
                    PurchaseOrderAdd.AppendChild(expenseItemLine);
                });

            // ExpenseGroupItemLine
            purchaseOrder.ExpenseItemGroupLines?
                .ForEach(itemGroupLine =>
                {
                    // Group lines are always built with the GroupLineAdd name, for add and modify
                    // alike, and come after every expense item line.
                    XmlElement expenseItemGroupLine = SalesGroupLineTransformer.BuildElement(job, xmlDoc, XMLConstants.ELEMENT_PurchaseOrderExpenseGroupLineAdd, itemGroupLine);
                    PurchaseOrderAdd.AppendChild(expenseItemGroupLine);
                });

            LOG.Debug("BuildXML: TxnNo={0}. Done", purchaseOrder.RefNumber);
            // The root is returned detached, as in the journal entry builder.
            return root;
        }

        /// <summary>
        /// Creates one line element named elementName. A null or non-group Item gets the full line
        /// fields; a group item gets only the group fields.
        /// </summary>
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, String elementName, PurchaseOrderFieldExpenseItemLine expenseItemLine, bool isAdd)
        {
            XmlElement expenseItemLineElement = xmlDoc.CreateElement(elementName);
            // A group line writes only the line id, ItemGroupRef, Quantity, UnitOfMeasure, remote
            // site ref and custom fields; price, amount and description are left out.
            if (expenseItemLine.Item != null && expenseItemLine.Item.isGroup)
            {
                // On a modify, a missing or empty line id becomes "-1" to mark a line that has no
                // existing id. Example: isAdd false and TxnLineID "" gives "-1"; when adding, the
                // value passes through unchanged, null included.
                String txnLineId = (!isAdd && String.IsNullOrEmpty(expenseItemLine.TxnLineID)) ? "-1" : expenseItemLine.TxnLineID;

                // TxnLineID
                AppendString(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_TxnLineID, txnLineId, 10, 1, job, job.messages);
                // ItemGroupRef
                AppendRef(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_ItemGroupRef, expenseItemLine.Item, 1, job, job.messages);
                // Quantity
                AppendNumber(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_Quantity, expenseItemLine.Quantity?.ToString(), 1, job, job.messages);
                // UnitOfMeasure
                AppendString(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_UnitOfMeasure, expenseItemLine.UnitOfMeasure, 31, 7, job, job.messages);
                // OrderableOnRemoteSiteRef
                AppendNameRef(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_OrderableOnRemoteSiteRef, expenseItemLine.InventorySiteLocation, 1, job, job.messages);

                // CustomFields
                FieldCFTransformer.AppendCF(job, xmlDoc, expenseItemLineElement, expenseItemLine.CustomFields);
            }
            else
            {
                // Same line id rule as the group branch: for example, a modify with a null
                // TxnLineID sends "-1".
                String txnLineId = (!isAdd && String.IsNullOrEmpty(expenseItemLine.TxnLineID)) ? "-1" : expenseItemLine.TxnLineID;

                // TxnLineID
                AppendString(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_TxnLineID, txnLineId, 10, 1, job, job.messages);
                // ItemRef
                AppendRef(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_ItemRef, expenseItemLine.Item, 1, job, job.messages);
                // ManufacturerPartNumber
                AppendString(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_ManufacturerPartNumber, expenseItemLine.ManufacturePartNo, 4095, 1, job, job.messages);
                // Desc
                AppendString(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_Desc, expenseItemLine.Description, 4095, 1, job, job.messages);
                // Quantity
                AppendNumber(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_Quantity, expenseItemLine.Quantity?.ToString(), 1, job, job.messages);
                // UnitOfMeasure
                AppendString(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_UnitOfMeasure, expenseItemLine.UnitOfMeasure, 31, 7, job, job.messages);
                // Rate						
                AppendNumber(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_Rate, expenseItemLine.Rate?.ToString(), 1, job, job.messages);
                // ClassRef
                AppendRef(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_ClassRef, expenseItemLine.FieldClass, 1, job, job.messages);
                // Amount
                AppendAmount(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_Amount, expenseItemLine.Amount?.ToString(), 1, job, job.messages);
                // OrderableOnRemoteSiteRef
                AppendNameRef(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_OrderableOnRemoteSiteRef, expenseItemLine.InventorySiteLocation, 1, job, job.messages);
                // Customer
                AppendRef(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_CustomerRef, expenseItemLine.Customer, 1, job, job.messages);
                // ServiceDate
                AppendDate(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_ServiceDate, expenseItemLine.ServiceDate, 1, job, job.messages);
                // SalesTaxCodeRef
                AppendRef(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_SalesTaxCodeRef, expenseItemLine.SalesTaxCode, 6, job, XMLConstants.QBOSDK_130);

                // Other1
                AppendString(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_Other1, expenseItemLine.Other1, 29, 6, job, job.messages);
                // Other2
                AppendString(xmlDoc, expenseItemLineElement, XMLConstants.ELEMENT_Other2, expenseItemLine.Other2, 29, 6, job, job.messages);

                // CustomFields
                FieldCFTransformer.AppendCF(job, xmlDoc, expenseItemLineElement, expenseItemLine.CustomFields);
            }
            // The caller appends this element to the order's inner add/mod element.
            return expenseItemLineElement;
        }
    }
}
