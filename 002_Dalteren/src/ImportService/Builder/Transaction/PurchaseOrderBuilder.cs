/*
 * Turns one group of parsed purchase-order rows into a QuickBooks purchase order request object.
 * GetQBEntity treats the first row as the header. It may look up an existing order using the job's
 * find strategy, then uses the insert strategy to decide between creating a new order and updating
 * the found one. It resolves vendor, class, terms and the other references through the field
 * builders, all sharing one BuilderContext. GetField turns the rows into item lines. Warnings from
 * the header context are copied onto the first row, and any execution errors abort the row with an
 * ImportException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImportService.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.Common;
using PRIVERIO.QuickBooks.Field;
using ImportService.Builder.Field;
using QBService;

namespace ImportService.Builder.Transaction
{
    class PurchaseOrderBuilder : PRIVERIOBuilder
    {
        /// <summary>
        /// Shared by every call; each message carries the row number so log lines can be traced
        /// back to the input.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(PurchaseOrderBuilder));

        /// <summary>
        /// The first element of priverioEntities is the header row, and GetField iterates the same
        /// list. Every element, including the first, must therefore cast to both
        /// PurchaseOrderEntity (first) and PurchaseLineEntity, or an InvalidCastException is
        /// thrown. An empty list throws on the index access.
        /// </summary>
        public static Dalteren.PRIVERIO.QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any lookup or request-map entry, so a stopped job leaves no partial
            // work for this group.
            if (job.IsStopped) throw new ImportInterruptedException();

            PurchaseOrderEntity entity = (PurchaseOrderEntity)priverioEntities[0];
            // The trimmed number is used both for the logged reference and for the BY_REF_NO
            // lookup and RefNumber below, so stray whitespace cannot make an existing order look
            // new.
            entity.Number = BuilderUtils.TrimActual(entity.Number);

            LOG.Debug("Processing PurchaseOrder : {0}, at row {1}, entry {2}", entity.Number, entity.RowNumber, messageId);
            ImportSetting Setting = job.JobContext.ImportSetting;
            PurchaseOrder PurchaseOrderElem = null;
            string ImportType = null;
            // The existing-order lookup runs only when CheckForUpdate returns a non-empty value;
            // otherwise PurchaseOrderElem stays null and a new order is built.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.PurchaseOrder, entity)))
            {
                bool isFindTxnById = Setting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isFindTxnByNumberOnly = Setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by entity.Id, BY_REF_NO searches by the trimmed number, and any
                // other strategy searches by transaction date together with the vendor name.
                string query = isFindTxnById ? FindTxnById(Constants.QB_PURCHASE_ORDER_QUERY, entity.Id) : isFindTxnByNumberOnly ? FindTxnByRefNo(Constants.QB_PURCHASE_ORDER_QUERY,  entity.Number) : FindTxnByDateAndEntity(Constants.QB_PURCHASE_ORDER_QUERY, entity.TxnDate, Setting.DateFormat, entity.Vendor);
                System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(PurchaseOrder));
                System.Xml.XmlReader reader = GetXMLReader(query, Constants.XML_KEYWORD_START, Constants.XML_KEYWORD_END);
                // A null reader means the query matched nothing, so the order is treated as not
                // found.
                PurchaseOrderElem = (reader != null) ? (PurchaseOrder)deserializer.Deserialize(reader.ReadSubtree()) : null;

                // A found order flagged as a duplicate throws, and the caller skips this group
                // entirely.
                if (CheckAndAlertDuplicate(job.JobContext, PurchaseOrderElem))
                {
                    LOG.Debug("DUPLICATE! Row [{0}] purchase order is a duplicate. Skipping!", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            } 
            // Under ALERT_DUPLICATE a found order is never updated: a fresh order replaces it
            // here, so no ImportType is set and the rest of the build targets a new record.
            if (Setting.InsertStrategy == InsertStrategy.ALERT_DUPLICATE || PurchaseOrderElem == null)
            {
                LOG.Debug("ADDING! Row [{0}] purchase order not found. Create new purchase order", entity.RowNumber);
                PurchaseOrderElem = new PurchaseOrder();
                PurchaseOrderElem.RefNumber = entity.Number;
            }
            else 
            {
                // The update path keeps the deserialized order, so header fields not assigned
                // below keep the values QuickBooks returned.
                LOG.Debug("UPDATING! Row [{0}] purchase order found. Update more field based on insert strategy {1}", Setting.InsertStrategy, entity.RowNumber);
                ImportType = Constants.UPDATE_TYPE;
            }


            //--Mandatory
            PurchaseOrderElem.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            // The fourth address line is always passed as null; only three input lines plus city,
            // state, country and postal code are mapped.
            FieldAddr VendorAddress = new FieldAddr(entity.VendorAddressLine1, entity.VendorAddressLine2, entity.VendorAddressLine3, null, entity.VendorAddressCity, entity.VendorAddressState, entity.VendorAddressCountry, entity.VendorAddressPostalCode);
            PurchaseOrderElem.VendorAddress = VendorAddress;
            FieldAddr FieldAddr = new FieldAddr(entity.ShipAddressLine1, entity.ShipAddressLine2, entity.ShipAddressLine3, null, entity.ShipAddressCity, entity.ShipAddressState, entity.ShipAddressCountry, entity.ShipAddressPostalCode);
            PurchaseOrderElem.ShipAddr = FieldAddr;
            // This one context is re-targeted by each Init call below. Warnings and
            // ExecutionErrors are read from it only after every header field has been resolved, so
            // all header problems are reported together.
            BuilderContext context = new BuilderContext(entity.Vendor, entity.Number, VendorAddress) { LineNumber = entity.RowNumber };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(entity.IsTaxIncluded);
            context.ImportType = ImportType;
            // The final true argument is passed only for the vendor lookup; every other header
            // lookup passes false.
            PurchaseOrderElem.Vendor = FieldVendorBuilder.GetField(job, context.InitEntity(entity.Currency, null, entity.Email, entity.Phone, entity.VendorCompany, true));

            // APPEND keeps the lines already on the found order and adds the new ones after them.
            // Every other strategy replaces the lines and drops any existing group lines.
            if (Setting.InsertStrategy == InsertStrategy.APPEND)
            {
                PurchaseOrderElem.ExpenseItemLines = PurchaseOrderElem.ExpenseItemLines ?? new List<PurchaseOrderFieldExpenseItemLine>();
                PurchaseOrderElem.ExpenseItemLines.AddRange(GetField(job, priverioEntities));
            }
            else
            {
                PurchaseOrderElem.ExpenseItemLines = GetField(job, priverioEntities);
                PurchaseOrderElem.ExpenseItemGroupLines = null;
            }
            // An order ending with zero lines is recorded as an error, which makes the throw near
            // the end of this method reject the row.
            if (PurchaseOrderElem.ExpenseItemLines?.Count < 1)
                context.CreateAndAddError(Constants.ERR_INV_END_NO_LINES, ErrorConstants.errors[Constants.ERR_INV_END_NO_LINES], Constants.ERROR_LEVEL_ERROR, true);
            PurchaseOrderElem.TxnDate = entity.TxnDate;
            //Null safe check not in TxnDate: error->Tx Date is null but its a mandatory field according to QBO
            //--End of Mandatory

            PurchaseOrderElem.Class = FieldClassBuilder.GetField(job, context.Init(entity.TxnClass, null, "", false));
            PurchaseOrderElem.InventorySite = FieldInventorySiteBuilder.GetField(job, context.Init(entity.InventorySite, null, "", false));
            // A resolved inventory site (one with a ListID) takes precedence; ShipToEntity is
            // looked up only when no site resolves.
            if (PurchaseOrderElem.InventorySite == null || string.IsNullOrEmpty(PurchaseOrderElem.InventorySite.ListID))
                PurchaseOrderElem.ShipToEntity = FieldNameEntityBuilder.GetField(job, context.Init(entity.ShipToEntity, null, "", false), EntityType.None);
            PurchaseOrderElem.Template = FieldTemplateBuilder.GetField(job, context.Init(entity.Template, null, "", false));
            PurchaseOrderElem.ExchangeRate = entity.ExchangeRate;
            PurchaseOrderElem.Terms = FieldTermsBuilder.GetField(job, context.Init(entity.Terms, null, "", false));
            PurchaseOrderElem.Memo = entity.Memo;
            PurchaseOrderElem.FOB = entity.FOB;
            PurchaseOrderElem.DueDate = entity.DueDate;
            PurchaseOrderElem.ExpectedDate = entity.ExpectedDate;
            PurchaseOrderElem.ShipMethod = FieldShipMethodBuilder.GetField(job, context.Init(entity.ShipMethod, null, "", false));
            PurchaseOrderElem.VendorMsg = entity.VendorMsg;
            PurchaseOrderElem.IsToBePrinted = EnumConverterHelper.BooleanString(entity.IsToBePrinted);
            PurchaseOrderElem.IsToBeEmailed = EnumConverterHelper.BooleanString(entity.IsToBeEmailed);
            // Tax-included uses its own converter rather than BooleanString, matching how
            // IsTaxIncluded was turned into GlobalTaxCalculation for the context above.
            PurchaseOrderElem.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(entity.IsTaxIncluded);
            PurchaseOrderElem.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(entity.VendorSalesTaxCode, null, "", false));
            PurchaseOrderElem.Other1 = entity.TransactionOther1;
            PurchaseOrderElem.Other2 = entity.TransactionOther2;
            // Depends on RequestId already being assigned above, which is why the request map
            // entry is created first.
            PurchaseOrderElem.CustomFields = CustomFieldBuilder.GetField(job, entity.CustomFields, PurchaseOrderElem.RequestId);
            // Warnings are attached to the first row before the error check, so they are kept even
            // when the row is then rejected.
            if (context.Warnings?.Count > 0)
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("ERROR: Row [{0}] has error. Errors:{1}", entity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug("SUCCESS: Row [{0}] end of processing", entity.RowNumber);
            return PurchaseOrderElem;
        }

        /// <summary>
        /// Builds one line for each row whose item resolves to a QuickBooks ListID, in input order.
        /// A row with a blank Item is dropped without any message.
        /// </summary>
        private static List<PurchaseOrderFieldExpenseItemLine> GetField(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            List<PurchaseOrderFieldExpenseItemLine> PurchaseOrderFieldExpenseItemLines = new List<PurchaseOrderFieldExpenseItemLine>();
            foreach (PurchaseLineEntity subEntity in priverioEntities)
            {
                PurchaseOrderFieldExpenseItemLine PurchaseOrderFieldExpenseItemLine = new PurchaseOrderFieldExpenseItemLine();
                // Each row gets its own context carrying SubLineNumber, so item and reference
                // lookups report against that input row.
                BuilderContext context = new BuilderContext(subEntity.Item, subEntity.Number) { SubLineNumber = subEntity.RowNumber };
                PurchaseOrderFieldExpenseItemLine.Item = FieldItemBuilder.GetField(job, context);
                if (PurchaseOrderFieldExpenseItemLine.Item != null && !string.IsNullOrEmpty(PurchaseOrderFieldExpenseItemLine.Item.ListID))
                {
                    PurchaseOrderFieldExpenseItemLine.Description = subEntity.Description;
                    // Item-group lines carry only the item and description; quantity, rate, amount
                    // and the other line fields are set only for non-group items.
                    if (PurchaseOrderFieldExpenseItemLine.Item.ItemType != Constants.ENTITY_FIELD_ITEMGROUP)
                    {
                        PurchaseOrderFieldExpenseItemLine.ManufacturePartNo = subEntity.ManufacturerPartNumber;
                        // Discount and subtotal items get no quantity. For example, a discount
                        // line with Quantity "2" and Rate "-5" sends only the rate and amount.
                        if (PurchaseOrderFieldExpenseItemLine.Item.ItemType != Constants.ENTITY_FIELD_DISCOUNT && PurchaseOrderFieldExpenseItemLine.Item.ItemType != Constants.ENTITY_FIELD_SUBTOTAL)
                            PurchaseOrderFieldExpenseItemLine.Quantity = BuilderUtils.NumberTrim(subEntity.Quantity);
                        // Unit of measure is sent only when the company file has the feature
                        // enabled.
                        if (job.JobContext.IsUnitOfMeasureEnabled) PurchaseOrderFieldExpenseItemLine.UnitOfMeasure = subEntity.UnitOfMeasure;
                        PurchaseOrderFieldExpenseItemLine.Rate = BuilderUtils.NumberTrim(subEntity.Rate);
                        PurchaseOrderFieldExpenseItemLine.Amount = BuilderUtils.NumberTrim(subEntity.LineAmount);
                        PurchaseOrderFieldExpenseItemLine.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(subEntity.LineSalesTaxCode, null, "", false));

                        // Outside India, when GlobalTaxCalculation is NotApplicable, a resolved
                        // line tax code is swapped for the company's default non-taxable code, but
                        // only if the preferences expose one. Otherwise the resolved code stays.
                        if (QBSessionManager.Country != QBCountry.IN && context.GlobalTaxCalculation == GlobalTaxCalculation.NotApplicable
                            && PurchaseOrderFieldExpenseItemLine.SalesTaxCode != null && job.prefs != null
                            && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef != null)
                            PurchaseOrderFieldExpenseItemLine.SalesTaxCode = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;

                        PurchaseOrderFieldExpenseItemLine.Customer = FieldCustomerBuilder.GetField(job, context.Init(subEntity.LineCustomer, null, "", false));
                        PurchaseOrderFieldExpenseItemLine.FieldClass = FieldClassBuilder.GetField(job, context.Init(subEntity.LineClass, null, "", false));
                        PurchaseOrderFieldExpenseItemLine.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, context.Init(subEntity.InventorySiteLocation, null, "", false),null);
                        PurchaseOrderFieldExpenseItemLine.ServiceDate = subEntity.ServiceDate;
                        PurchaseOrderFieldExpenseItemLine.Other1 = subEntity.Other1;
                        PurchaseOrderFieldExpenseItemLine.Other2 = subEntity.Other2;
                        PurchaseOrderFieldExpenseItemLine.CustomFields = CustomFieldBuilder.GetLineCustomField(job, subEntity.CustomFields);

                    }
                    PurchaseOrderFieldExpenseItemLines.Add(PurchaseOrderFieldExpenseItemLine);
                }
                else if (!string.IsNullOrEmpty(subEntity.Item))
                    if (string.IsNullOrEmpty(PurchaseOrderFieldExpenseItemLine.Item?.ListID))
                    {
                        string errorMessage = string.Format(ErrorConstants.errors[Constants.ERR_ITEM_NOT_FOUND], subEntity.Item);
                        if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.STRICT)
                            context.CreateAndAddError(Constants.ERR_ITEM_NOT_FOUND, errorMessage, Constants.ERROR_LEVEL_ERROR, true);
                        else
                            subEntity.AddWarning(new ErrorMessage(errorMessage, Constants.ERR_ITEM_NOT_FOUND, Constants.ERROR_LEVEL_ERROR));
                    }
            }
            return PurchaseOrderFieldExpenseItemLines;
        }

    }
}
