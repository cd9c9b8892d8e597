/*
 * Turns one group of imported rows into a purchase-order transaction. The first row gives the
 * header fields, and every row, the first included, goes through GetField to become an expense
 * item line. When CheckForUpdate returns a value, an existing order is looked up according to the
 * find strategy and reused for an update, unless the insert strategy is DUPLICATE or nothing
 * matched. Header references are resolved through one shared BuilderContext. Its warnings are
 * copied to the first row, and its errors are thrown together as an ImportException only after
 * every header field has been tried.
 */
using System.Collections.Generic;

using System.Xml.Serialization;
using PRIVERIO.QuickBooks.Field;
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.Transaction
{
    class PurchaseOrderBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(PurchaseOrderBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            // The list must not be empty, and its first entry must be a PurchaseOrderEntity.
            // GetField later casts every entry, this one included, to PurchaseLineEntity, so a row
            // that fails either cast throws.
            PurchaseOrderEntity cddEntity = (PurchaseOrderEntity)priverioEntities[0];

            // The reference-number lookup, the log messages and the RefNumber of a new order all
            // use this trimmed value.
            cddEntity.Number = BuilderUtils.TrimActual(cddEntity.Number);

                LOG.Debug(QBXML_BUILDER_START_MSG, cddEntity.Number, cddEntity.RowNumber, messageId);
            ImportSetting setting = job.JobContext.ImportSetting;
            PurchaseOrder txn = null;

            string importType = null;
            // An empty result skips the lookup entirely, so txn stays null and a new order is
            // built below.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.PurchaseOrder, cddEntity)))
            {

                bool isTxnIdStrategy = (setting.FindTxnStrategy == FindTxnStrategy.TXN_ID);
                bool isNumberStrategy = (setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO);

                // TXN_ID searches by the row's Id and BY_REF_NO by its Number. Any other strategy
                // falls back to matching on transaction date and vendor.
                var responseXML = isTxnIdStrategy ? FindTxnById("PurchaseOrderQueryRq", cddEntity.Id)
                                : isNumberStrategy ? FindTxnByRefNo("PurchaseOrderQueryRq", cddEntity.Number)
                                : FindTxnByDateAndEntity("PurchaseOrderQueryRq", cddEntity.TxnDate, setting.DateFormat, cddEntity.Vendor, null);
                XmlSerializer ser = new XmlSerializer(typeof(PurchaseOrder));
                var reader = GetXMLReader(responseXML, "PurchaseOrderQueryRs", "PurchaseOrderRet");
                // A null reader means no matching PurchaseOrderRet, so txn stays null. ReadSubtree
                // limits deserialization to that single element.
                txn = (reader == null) ? null : (PurchaseOrder)ser.Deserialize(reader.ReadSubtree());

                // This runs before the fetched order is changed at all. A flagged match aborts
                // this group with DuplicateEntityException.
                if (CheckAndAlertDuplicate(job.JobContext, txn))
                {
                    LOG.Debug(DUPLICATE_LOG_MSG, cddEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }
            // DUPLICATE builds a new order even when a match was found. RefNumber is set only on
            // new orders, so an updated order keeps the reference number it was fetched with.
            if (setting.InsertStrategy == InsertStrategy.DUPLICATE || txn == null)
            {
                LOG.Debug(NEW_TXN_LOG_MSG, cddEntity.RowNumber);
                txn = new PurchaseOrder();
                txn.RefNumber = cddEntity.Number;
            }
            else
            {
                LOG.Debug(SELECTED_TXN_LOG_MSG, EntityType.PurchaseOrder.ToString(), cddEntity.RowNumber);
                importType = ImportType.UPDATE;
            }
            // The returned id is stored on the transaction and also passed to the custom-field
            // builder below.
            txn.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            FieldAddr fieldAddr = new FieldAddr(cddEntity.VendorAddressLine1, cddEntity.VendorAddressLine2, cddEntity.VendorAddressLine3, null, cddEntity.VendorAddressCity, cddEntity.VendorAddressState, cddEntity.VendorAddressCountry, cddEntity.VendorAddressPostalCode);
            txn.VendorAddress = fieldAddr;

            FieldAddr shipAddr = new FieldAddr(cddEntity.ShipAddressLine1, cddEntity.ShipAddressLine2, cddEntity.ShipAddressLine3, null, cddEntity.ShipAddressCity, cddEntity.ShipAddressState, cddEntity.ShipAddressCountry, cddEntity.ShipAddressPostalCode);
            txn.ShipAddr = shipAddr;

            // This one context is passed to every header field builder. Their warnings and errors
            // collect on it and are read at the end, and LineNumber ties them to the first row.
            BuilderContext context = new BuilderContext(cddEntity.Vendor, cddEntity.Number, fieldAddr)
            {
                LineNumber = cddEntity.RowNumber
            };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(cddEntity.IsTaxIncluded);
            context.ImportType = importType;
            txn.Vendor = ImportService.Builder.Field.FieldVendorBuilder.GetField(job, context.InitEntity(cddEntity.Currency, null, cddEntity.Email, cddEntity.Phone, VendorTemplate, true));

            // APPEND keeps the lines of a fetched order and adds the new ones; on a new order the
            // list is null, so it starts empty. Every other strategy replaces the lines and drops
            // any item group lines.
            if (setting.InsertStrategy == InsertStrategy.APPEND)
            {
                txn.ExpenseItemLines = txn.ExpenseItemLines ?? new List<PurchaseOrderFieldExpenseItemLine>();
                txn.ExpenseItemLines.AddRange(GetField(job, priverioEntities));
            }
            else
            {
                txn.ExpenseItemLines = GetField(job, priverioEntities);
                txn.ExpenseItemGroupLines = null;
            }

            // GetField never returns null, so the list is non-null here. If no row resolved to an
            // item, the ITEMS error makes the final check throw.
            if (txn.ExpenseItemLines?.Count < 1)
            {
                context.CreateAndAddError(ErrorConstants.ITEMS, ErrorConstants.errors[ErrorConstants.ITEMS], MandotoryFieldTemplate);
            }

            txn.TxnDate = cddEntity.TxnDate;
            txn.Class = ImportService.Builder.Field.FieldClassBuilder.GetField(job, context.Init(cddEntity.TxnClass, null, ""));
            txn.InventorySite = ImportService.Builder.Field.FieldInventorySiteBuilder.GetField(job, context.Init(cddEntity.InventorySite, null, ""));
            // The ship-to entity is resolved only when no inventory site was resolved, meaning a
            // null site or one with an empty ListID.
            if (txn.InventorySite == null || string.IsNullOrEmpty(txn.InventorySite.ListID))
            {
                txn.ShipToEntity = ImportService.Builder.Field.FieldNameEntityBuilder.GetField(job, context.Init(cddEntity.ShipToEntity, null, ""), Dalteren.PRIVERIO.EntityType.None);
            }

            txn.Template = ImportService.Builder.Field.FieldTemplateBuilder.GetField(job, context.Init(cddEntity.Template, null, ""));
            txn.ExchangeRate = cddEntity.ExchangeRate;
            txn.Terms = ImportService.Builder.Field.FieldTermsBuilder.GetField(job, context.Init(cddEntity.Terms, null, ""));
            txn.Memo = cddEntity.Memo;
            txn.FOB = cddEntity.FOB;
            txn.DueDate = cddEntity.DueDate;
            txn.ExpectedDate = cddEntity.ExpectedDate;
            txn.ShipMethod = FieldShipMethodBuilder.GetField(job, context.Init(cddEntity.ShipMethod, null, ""));
            txn.VendorMsg = cddEntity.VendorMsg;
            txn.IsToBePrinted = EnumConverterHelper.BooleanString(cddEntity.IsToBePrinted);
            txn.IsToBeEmailed = EnumConverterHelper.BooleanString(cddEntity.IsToBeEmailed);
            txn.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(cddEntity.IsTaxIncluded);
            txn.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(cddEntity.VendorSalesTaxCode, null, ""));
            txn.Other1 = cddEntity.TransactionOther1;
            txn.Other2 = cddEntity.TransactionOther2;
            txn.CustomFields = CustomFieldBuilder.GetField(job, cddEntity.CustomFields, txn.RequestId);

            // Warnings are attached to the first row only, since it represents the whole order.
            if (context.Warnings?.Count > 0)
            {
                cddEntity.Warnings = cddEntity.Warnings ?? new List<ErrorMessage>();
                cddEntity.Warnings.AddRange(context.Warnings);
            }

            // Throwing here, after all the header fields, reports every header error in a single
            // exception rather than stopping at the first one.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(QBXML_BUILDER_ERROR_MSG, cddEntity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug(QBXML_BUILDER_END_MSG, cddEntity.RowNumber);
            return txn;
        }

        /// <summary>
        /// Builds one expense line per row. Each row gets its own BuilderContext, with
        /// SubLineNumber set to its row number. Only rows whose item resolves to a ListID produce a
        /// line, so the result may be empty but is never null.
        /// </summary>
        private static List<PurchaseOrderFieldExpenseItemLine> GetField(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            List<PurchaseOrderFieldExpenseItemLine> items = new List<PurchaseOrderFieldExpenseItemLine>();

            foreach (PurchaseLineEntity cddLine in priverioEntities)
            {
                PurchaseOrderFieldExpenseItemLine txnLine = new PurchaseOrderFieldExpenseItemLine();

                BuilderContext context = new BuilderContext(cddLine.Item, cddLine.Number)
                {
                    SubLineNumber = cddLine.RowNumber
                };

                txnLine.Item = ImportService.Builder.Field.FieldItemBuilder.GetField(job, context);
                if (txnLine.Item != null && !string.IsNullOrEmpty(txnLine.Item.ListID))
                {
                    txnLine.Description = cddLine.Description;
                    // A group item line carries only the item and its description. Every other
                    // item type also takes the fields below.
                    if (txnLine.Item.ItemType != ItemTypeHelper.GROUP)
                    {
                        txnLine.ManufacturePartNo = cddLine.ManufacturerPartNumber;
                        // Discount and subtotal items are sent without a quantity, but they still
                        // take the rate and amount.
                        if (txnLine.Item.ItemType != ItemTypeHelper.DISCOUNT && txnLine.Item.ItemType != ItemTypeHelper.SUBTOTAL)
                        {
                            txnLine.Quantity = BuilderUtils.NumberTrim(cddLine.Quantity);
                        }
                        if (job.JobContext.IsUnitOfMeasureEnabled)
                        {
                            txnLine.UnitOfMeasure = cddLine.UnitOfMeasure;
                        }
                        
                        txnLine.Rate = BuilderUtils.NumberTrim(cddLine.Rate);
                        txnLine.Amount = BuilderUtils.NumberTrim(cddLine.LineAmount);
                        txnLine.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(cddLine.LineSalesTaxCode, null, ""));
                        // Outside ICA, when the line context reports a NotApplicable tax
                        // calculation and a line tax code resolved, that code is replaced by the
                        // company's default non-taxable code if the preferences provide one.
                        if (QBSessionManager.Country != CountryTypeHelper.ICA && context.GlobalTaxCalculation == GlobalTaxCalculation.NotApplicable
                       && txnLine.SalesTaxCode != null && job.prefs != null && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef != null)
                        {
                            txnLine.SalesTaxCode = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
                        }
                        txnLine.Customer = ImportService.Builder.Field.FieldCustomerBuilder.GetField(job, context.Init(cddLine.LineCustomer, null, ""));
                        txnLine.FieldClass = ImportService.Builder.Field.FieldClassBuilder.GetField(job, context.Init(cddLine.LineClass, null, ""));
                        txnLine.InventorySiteLocation = ImportService.Builder.Field.FieldInventorySiteLocationBuilder.GetField(job, context.Init(cddLine.InventorySiteLocation, null, ""), null);
                        txnLine.ServiceDate = cddLine.ServiceDate;
                        txnLine.Other1 = cddLine.Other1;
                        txnLine.Other2 = cddLine.Other2;
                        txnLine.CustomFields = CustomFieldBuilder.GetLineCustomField(job, cddLine.CustomFields);
                    }
                    items.Add(txnLine);
                }
                else if (!string.IsNullOrEmpty(cddLine.Item))
                {
                    if (string.IsNullOrEmpty(txnLine.Item?.ListID))
                    {
                        string message = string.Format(ErrorConstants.errors[ErrorConstants.INVALID_ITEM], cddLine.Item);
                        if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.Strict)
                        {
                            context.CreateAndAddError(ErrorConstants.INVALID_ITEM, message, MandotoryFieldTemplate);
                        }
                        else
                        {
                            cddLine.AddWarning(new ErrorMessage(message, ErrorConstants.INVALID_ITEM, MandotoryFieldTemplate));
                        }
                    }
                }

            }
            return items;
        }
    }
}
