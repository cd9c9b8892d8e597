/*
 * Builds the item request for one imported row. It looks up an existing item by name, or by the
 * row's Id under the Replace list strategy, then settles which item kind to build. It fills an
 * inventory, non-inventory, service or other-charge object from the row's fields. Field lookups go
 * through the Field builders with a shared BuilderContext, which gathers warnings and errors
 * instead of stopping at the first problem. The collected errors are thrown together only after
 * every field is built, so a row reports all its problems at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dalteren.Common;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using ImportService.PRIVERIO;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.List
{
    /// <summary>
    /// Holds no fields of its own besides the logger; all the work happens in the static
    /// GetQBEntity.
    /// </summary>
    class ItemBuilder : PRIVERIOBuilder
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(ItemBuilder));
        //Please keep this builder implementation in line with TransactionBuilder

        public static QBEntity GetQBEntity(ImportJob job, String messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked first so a stopped job aborts before any lookup is made for this row.
            if (job.IsStopped) throw new ImportInterruptedException();
            // Only the first entity of the list is read for field values; the whole list is still
            // handed to AddToRequestMap when the request id is assigned.
            ItemEntity itemEntity = (ItemEntity)priverioEntities[0];
            LOG.Debug(LogMessage.DEBUG_NAME_ROW_NO_MESSAGEID, new object[] { itemEntity.Name, itemEntity.RowNumber, messageId });

            Item item = null;
            BuilderContext context = new BuilderContext(itemEntity.RowNumber)
            {
                LineNumber = itemEntity.RowNumber
            };

            // A missing name is recorded, not thrown, so the row keeps building and the error is
            // raised with any others at the end.
            if (String.IsNullOrEmpty(itemEntity.Name))
            {
                context.CreateAndAddError(ErrorConstants.FIELD_MANDATORY, ErrorConstants.errors[ErrorConstants.FIELD_MANDATORY], FieldConstants.NAME, true);
                LOG.Debug(LogMessage.DEBUG_NAME_IS_EMPTY, new object[] { itemEntity.RowNumber });
            }

            // For the XERO_SOURCE_SYSTEM source, parent and name are merged before lookup: Parent
            // "Tools" and Name "Hammer" become Name "Tools:Hammer" with Parent cleared, so the
            // lookup and the later fqn build see only the combined name.
            if (QBConstants.XERO_SOURCE_SYSTEM == job.JobContext.SourceSystem //build item name as parent:name for xero
                && !String.IsNullOrEmpty(itemEntity.Parent) && !String.IsNullOrEmpty(itemEntity.Name))
            {
                itemEntity.Name = String.Format("{0}:{1}", itemEntity.Parent, itemEntity.Name);
                itemEntity.Parent = String.Empty;
            }

            BuilderContext fqnContext = context.Init(itemEntity.Name);
            // Looks up the item by its name, which may be the combined one; the raw response text
            // is kept for parsing below.
            string response = Field.FieldEntityRefBuilder.FetchEntityFromQuickBooks(fqnContext, EntityType.Item); //QBResponse

            string errResponse = QbXmlUtils.ProcessResponseForTag(response, QBConstants.STATUSMESSAGE_TAG);
            // Under the Replace list strategy, when the name lookup carries no status message, the
            // item is looked up again by the row's Id and that response replaces the first.
            if((int)job.JobContext.ImportSetting.ListInsertStrategy == Convert.ToInt32(InsertStrategyType.Replace) && string.IsNullOrEmpty(errResponse))
            {
                response = FindListById(nameof(Dalteren.PRIVERIO.EntityType.Item), itemEntity.Id);
                errResponse = QbXmlUtils.ProcessResponseForTag(response, QBConstants.STATUSMESSAGE_TAG);
            }

            // Only a response whose status message is non-empty is parsed; the first entity in
            // ItemQueryRs, if any, becomes the item to update.
            if (false == String.IsNullOrEmpty(errResponse))
            {
                XmlSerializer ser = new XmlSerializer(typeof(ItemResponse));
                XmlReader reader = QbXmlUtils.GetXMLReader(response, "ItemQueryRs");
                // A response without ItemQueryRs gives a null reader and so no data; item then
                // stays null and the row is built as a new item.
                ItemResponse data = reader == null ? null : (ItemResponse)ser.Deserialize(reader.ReadSubtree());
                if (data != null && data.Entities != null && data.Entities.Count > 0)
                {
                    item = data.Entities[0];
                    LOG.Debug(LogMessage.DEBUG_UPDATING, new object[] { itemEntity.Name, item.GetType().Name, itemEntity.RowNumber });
                    // From here on item is non-null, and its kind overrides the row's when the
                    // branch below is chosen.
                    context.ImportType = ImportActions.UPDATE;
                    // The kind comes from the deserialized runtime class because the response may
                    // not carry a type field. Any unrecognised class keeps its class name.
                    if (item.GetType().Name == QBConstants.CLASS_ITEM_INVENTORY) //sometimes response does not return a type
                        item.ItemType = QBConstants.TYPE_INVENTORY;
                    else if (item.GetType().Name == QBConstants.CLASS_ITEM_NON_INVENTORY)
                        item.ItemType = QBConstants.TYPE_NON_INVENTORY;
                    else if (item.GetType().Name == QBConstants.CLASS_ITEM_SERVICE)
                        item.ItemType = QBConstants.TYPE_SERVICE;
                    else if (item.GetType().Name == QBConstants.CLASS_ITEM_OTHER_CHARGE)
                        item.ItemType = QBConstants.TYPE_OTHER_CHARGE;
                    else if (item.GetType().Name == QBConstants.CLASS_ITEM_GROUP)
                        item.ItemType = QBConstants.CLASS_ITEM_GROUP;
                    else
                        item.ItemType = item.GetType().Name;
                }
            }

            // Also runs when nothing was found, passing null; a positive result throws
            // DuplicateEntityException and the row is not built.
            if (CheckAndAlertDuplicateList(job.JobContext, item))
            {
                LOG.Debug(LogMessage.DEBUG_DUPLICATE_ROWNOORIGINALVALUE_EXCEPTION, new object[] { itemEntity.RowNumber });
                throw new DuplicateEntityException();
            }

            if (!string.IsNullOrEmpty(itemEntity.ItemType))
            {
                // The row's type text is lowercased and stripped of the CLASS_ITEM prefix plus a
                // space. Characters matching REGEX_PATTERN_FOR_SPECIAL_CHARS are then removed, so
                // loosely written values can still be matched by substring.
                string itemType = System.Text.RegularExpressions.Regex.Replace((itemEntity.ItemType.ToLower().Replace(QBConstants.CLASS_ITEM + QBConstants.SPACE, "")), Constants.REGEX_PATTERN_FOR_SPECIAL_CHARS, "");

                // The tests run in this order and the first match wins, so non-inventory is tried
                // before inventory; text matching none becomes other-charge, and an empty type
                // becomes service.
                if (itemType.Contains(QBConstants.TYPE_NON_INVENTORY.ToLower()))
                    itemEntity.ItemType = QBConstants.TYPE_NON_INVENTORY;
                else if (itemType.Contains(QBConstants.TYPE_INVENTORY.ToLower()))
                    itemEntity.ItemType = QBConstants.TYPE_INVENTORY;
                else if (itemType.Contains(QBConstants.TYPE_SERVICE.ToLower()))
                    itemEntity.ItemType = QBConstants.TYPE_SERVICE;
                else
                    itemEntity.ItemType = QBConstants.TYPE_OTHER_CHARGE;
            }
            else
                itemEntity.ItemType = QBConstants.TYPE_SERVICE;

            // An existing item's kind wins over the row's, so a row saying Service for a found
            // inventory item is still built as inventory.
            context.ItemType = (item != null && !String.IsNullOrEmpty(item.ItemType)) ? item.ItemType : itemEntity.ItemType;
            if (!String.IsNullOrEmpty(context.ItemType))
            {
                ItemType result;
                // A value that does not parse is kept as it is and is built as other-charge below.
                context.ItemType = Enum.TryParse(context.ItemType, true, out result) ? result.ToString() : context.ItemType;
            }

            // Built once, before branching, so whichever kind is built takes its Name and Parent
            // from the same fqn.
            RefField fqn = FieldItemBuilder.CreateFqnEntityNMinus1(job, context.Init(itemEntity.Name), itemEntity);
            if (context.ItemType == QBConstants.TYPE_INVENTORY)
            {
                // An existing item is reused and updated in place; otherwise a fresh inventory
                // object is created.
                ItemInventory itemInventory = (ItemInventory)item ?? new ItemInventory();
                itemInventory.RequestId = AddToRequestMap(job, priverioEntities, messageId);
                itemInventory.Name = fqn.Name;
                itemInventory.BarCode = FieldBarCodeBuilder.GetField(context, itemEntity.BarCode, itemEntity.AssignEvenIfUsed, itemEntity.AllowOverride);
                itemInventory.ItemType = QBConstants.TYPE_INVENTORY;
                itemInventory.Parent = fqn.Parent;
                itemInventory.Class = FieldClassBuilder.GetField(job, context.Init(itemEntity.Class));
                itemInventory.ManufacturerPartNumber = itemEntity.ManufacturerPartNumber;
                // In this branch the unit of measure set is filled only when the job has units of
                // measure enabled; the non-inventory and service branches fill it unconditionally,
                // and other-charge does not fill it.
                if (job.JobContext.IsUnitOfMeasureEnabled)
                    itemInventory.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, context.Init(itemEntity.UnitOfMeasureSet));
                itemInventory.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(itemEntity.SalesTax));
                itemInventory.PurchaseTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(itemEntity.PurchaseTaxCode));
                itemInventory.SalesDescription = itemEntity.SalesDescription;
                itemInventory.SalesPrice = BuilderUtils.NumberTrim(itemEntity.Price);
                itemInventory.IncomeAccount = FieldAccountBuilder.GetField(job, context.Init(itemEntity.IncomeAccount, QBConstants.TYPE_INCOME, FieldConstants.ACCOUNT, true));
                itemInventory.PurchaseDescription = itemEntity.PurchaseDescription;
                itemInventory.PurchaseCost = BuilderUtils.NumberTrim(itemEntity.PurchaseCost);
                itemInventory.COGSAccount = FieldAccountBuilder.GetField(job, context.Init(itemEntity.COGSAccount, QBConstants.TYPE_COST_OF_GOODS_SOLD, FieldConstants.COGS_ACCOUNT, true));
                itemInventory.PrefVendor = FieldVendorBuilder.GetField(job, context.Init(itemEntity.PrefVendor));
                itemInventory.AssetAccount = FieldAccountBuilder.GetField(job, context.Init(itemEntity.AssetAccount, QBConstants.TYPE_ASSET, FieldConstants.ASSET_ACCOUNT, true));
                itemInventory.ReorderPoint = BuilderUtils.NumberTrimExceptEMPTY(itemEntity.ReorderPoint);
                itemInventory.Max = BuilderUtils.NumberTrim(itemEntity.Max);
                itemInventory.QuantityOnHand = BuilderUtils.NumberTrim(itemEntity.QuantityOnHand);
                itemInventory.TotalValue = BuilderUtils.NumberTrim(itemEntity.TotalValue);
                itemInventory.InventoryDate = itemEntity.InventoryDate;
                item = itemInventory;
            }
            else if (context.ItemType == QBConstants.TYPE_NON_INVENTORY)
            {
                ItemNonInventory itemNonInventory = (ItemNonInventory)item ?? new ItemNonInventory();
                itemNonInventory.RequestId = AddToRequestMap(job, priverioEntities, messageId);
                itemNonInventory.Name = fqn.Name;
                itemNonInventory.BarCode = FieldBarCodeBuilder.GetField(context, itemEntity.BarCode, itemEntity.AssignEvenIfUsed, itemEntity.AllowOverride);
                itemNonInventory.ItemType = QBConstants.TYPE_NON_INVENTORY;
                itemNonInventory.Parent = fqn.Parent;
                itemNonInventory.Class = FieldClassBuilder.GetField(job, context.Init(itemEntity.Class));
                itemNonInventory.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, context.Init(itemEntity.UnitOfMeasureSet));
                itemNonInventory.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(itemEntity.SalesTax));
                itemNonInventory.PurchaseTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(itemEntity.PurchaseTaxCode));
                // If both Income and Expense accounts are supplied, the item is for both sales and purchase;
                // if only one is supplied, it is either sales or purchase only
                if (!String.IsNullOrEmpty(itemEntity.IncomeAccount) && !String.IsNullOrEmpty(itemEntity.ExpenseAccount))
                {
                    itemNonInventory.SalesAndPurchase = FieldSalesAndPurchaseBuilder.GetField(job, itemEntity, context);  
                }
                else if (!String.IsNullOrEmpty(itemEntity.IncomeAccount))
                {
                    itemNonInventory.SalesOrPurchase = FieldSaleOrPurchaseBuilder.GetField(job, itemEntity, context);
                }
                else
                {
                    // Reached when only an expense account is given or none at all: either way the
                    // row gets a NO_ACCOUNT_ITEMNONINVENTORY error, collected and thrown at the
                    // end.
                    context.CreateAndAddError(ErrorConstants.NO_ACCOUNT_ITEMNONINVENTORY, ErrorConstants.errors[ErrorConstants.NO_ACCOUNT_ITEMNONINVENTORY], null, true);
                }
                itemNonInventory.ManufacturerPartNumber = itemEntity.ManufacturerPartNumber;
                item = itemNonInventory;
            }
            else if (context.ItemType == QBConstants.TYPE_SERVICE)
            {
                ItemService itemService = (ItemService)item ?? new ItemService();
                itemService.Name = fqn.Name;
                itemService.BarCode = FieldBarCodeBuilder.GetField(context, itemEntity.BarCode, itemEntity.AssignEvenIfUsed, itemEntity.AllowOverride);
                itemService.ItemType = context.ItemType;
                itemService.Parent = fqn.Parent;
                itemService.RequestId = AddToRequestMap(job, priverioEntities, messageId);
                itemService.Class = FieldClassBuilder.GetField(job, context.Init(itemEntity.Class));
                itemService.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, context.Init(itemEntity.UnitOfMeasureSet));
                itemService.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(itemEntity.SalesTax));
                itemService.PurchaseTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(itemEntity.PurchaseTaxCode));
                // Service items follow the same account rule as non-inventory, including the same
                // error code when no income account is given.
                if (!String.IsNullOrEmpty(itemEntity.IncomeAccount) && !String.IsNullOrEmpty(itemEntity.ExpenseAccount))
                {
                    itemService.SalesAndPurchase = FieldSalesAndPurchaseBuilder.GetField(job, itemEntity, context);  
                }
                else if (!String.IsNullOrEmpty(itemEntity.IncomeAccount))
                {
                    itemService.SalesOrPurchase = FieldSaleOrPurchaseBuilder.GetField(job, itemEntity, context);
                }
                else
                {
                    context.CreateAndAddError(ErrorConstants.NO_ACCOUNT_ITEMNONINVENTORY, ErrorConstants.errors[ErrorConstants.NO_ACCOUNT_ITEMNONINVENTORY], null, true);
                }
                item = itemService;
            }
            else
            {
                // Uses "as" rather than a direct cast: an existing item of any other class, such
                // as a group, yields null here and a new other-charge object is built instead.
                ItemOtherCharge itemOtherCharge = item as ItemOtherCharge ?? new ItemOtherCharge();
                itemOtherCharge.Name = fqn.Name;
                itemOtherCharge.BarCode = FieldBarCodeBuilder.GetField(context, itemEntity.BarCode, itemEntity.AssignEvenIfUsed, itemEntity.AllowOverride);
                // Keeps context.ItemType, which can be a group or unparsed value rather than the
                // other-charge constant.
                itemOtherCharge.ItemType = context.ItemType;
                itemOtherCharge.Parent = fqn.Parent;
                itemOtherCharge.RequestId = AddToRequestMap(job, priverioEntities, messageId);
                itemOtherCharge.Class = FieldClassBuilder.GetField(job, context.Init(itemEntity.Class));
                // Other-charge items get only a sales tax code; no purchase tax code or unit of
                // measure set is filled.
                itemOtherCharge.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(itemEntity.SalesTax));
                if (!String.IsNullOrEmpty(itemEntity.IncomeAccount) && !String.IsNullOrEmpty(itemEntity.ExpenseAccount))
                {
                    itemOtherCharge.SalesAndPurchase = FieldSalesAndPurchaseBuilder.GetField(job, itemEntity, context);  
                }
                else if (!String.IsNullOrEmpty(itemEntity.IncomeAccount))
                {
                    itemOtherCharge.SalesOrPurchase = FieldSaleOrPurchaseBuilder.GetField(job, itemEntity, context);;
                }
                else
                {
                    context.CreateAndAddError(ErrorConstants.NO_ACCOUNT_ITEMNONINVENTORY, ErrorConstants.errors[ErrorConstants.NO_ACCOUNT_ITEMNONINVENTORY], null, true);
                }
                item = itemOtherCharge;
            }

            // Applied to whichever object the branch produced; item is not null here because every
            // branch assigns it.
            item.IsActive = EnumConverterHelper.BooleanString(itemEntity.IsActive);
            // Uses the RequestId already assigned in the branch, so the custom fields are tied to
            // this request.
            item.CustomFields = CustomFieldBuilder.GetListCustomField(job, itemEntity.CustomFields, item.RequestId);

            // Warnings are copied onto the row entity, creating its list if needed, and do not
            // stop the build.
            if (context.Warnings?.Count > 0)
                (itemEntity.Warnings = itemEntity.Warnings ?? new List<ErrorMessage>()).AddRange(context.Warnings);

            // Every error gathered so far, including a missing name or a missing income account,
            // is thrown together here; a row with any error never returns an item.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(LogMessage.DEBUG_INVALID_IMPORT_RECORD_ONLY_EXECUTION_ERROR, new object[] { itemEntity.RowNumber, context.ExecutionErrors?.Count });
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug(LogMessage.DEBUG_ROW_IN_BATCH_IS_BUILT, new object[] { itemEntity.RowNumber });

            // The caller receives the filled item, whether new or existing.
            return item;
        }     
    }
}
