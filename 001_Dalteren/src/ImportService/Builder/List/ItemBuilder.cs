/*
 * Turns the first row of an imported item record into an item request object of the right subtype,
 * or throws. The row's name is looked up in the accounting system, and under the
 * update-if-duplicate strategy it is also looked up by Id. Any match is deserialized and becomes
 * the object to edit, and its stored subtype takes priority over the type text in the row. One
 * BuilderContext is re-pointed with Init before each field builder call. The field builders record
 * their errors and warnings on it, and these are moved to the row or thrown at the end.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace ImportService.Builder.List
{
    /// <summary>
    /// Has no state of its own apart from the logger; GetQBEntity does all the work and relies on
    /// the helpers inherited from PRIVERIOBuilder.
    /// </summary>
    class ItemBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemBuilder));
        /// <summary>
        /// Only priverioEntities[0] is read; the whole list is passed on to AddToRequestMap. Errors
        /// collected in ctx are thrown together at the end, so one row reports every problem and
        /// not just the first.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // The stop flag is checked before any lookup or request is made, so a cancelled job
            // does no further work on this row.
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            // The list must be non-empty and its first element must be an ItemEntity; otherwise
            // the indexer or the cast throws before anything is logged.
            ItemEntity entity = (ItemEntity)priverioEntities[0];

            LOG.Debug(CommonLogMessages.CreateQuickBooksEntity, entity.Name, entity.RowNumber, messageId);

            Item item = null;
            // This single context is shared by the lookup and by every field builder below, and it
            // collects their errors and warnings for the final check.
            BuilderContext ctx = new BuilderContext(entity.RowNumber, false)
            {
                LineNumber = entity.RowNumber
            };

            if (string.IsNullOrEmpty(entity.Name))
            {
                // A blank name is recorded, but building goes on, so errors in the other fields
                // are still reported with it.
                ctx.CreateAndAddError(Constants.NAME, ErrorConstants.errors[Constants.NAME], Input.NOT_APPLICABLE, true);
                LOG.Debug(CommonLogMessages.NameIsBlank, entity.RowNumber);
            }

            //Added for hierarchical issue
            if (job.JobContext.SourceSystem == OSRConstants.LEGACY_OSR_SCHEMA &&
                !string.IsNullOrEmpty(entity.Parent) && !string.IsNullOrEmpty(entity.Name))
            {
                // For the legacy source schema, the parent is folded into the name, for example
                // Parent "Parts" and Name "Bolt" give "Parts:Bolt". Parent is then cleared so the
                // hierarchy is carried only by the combined name.
                entity.Name = string.Format("{0}:{1}", entity.Parent, entity.Name);
                entity.Parent = string.Empty;
            }
            // Init must run before the fetch, because the lookup reads the value held in the
            // context.
            ctx.Init(entity.Name);
            string responseString = Builder.Field.FieldEntityRefBuilder.FetchEntityFromQuickBooks(ctx, EntityType.Item);
            string responseTag = QbXmlUtils.ProcessResponseForTag(responseString, Constants.RESPONSE);
            if (job.JobContext.ImportSetting.ListInsertStrategy == ListInsertStrategy.UPDATE_IF_DUPLICATE && string.IsNullOrEmpty(responseTag))
            {
                // A fallback lookup by the row's Id, run only when the name lookup found nothing
                // and the strategy is UPDATE_IF_DUPLICATE.
                responseString = FindListById(IMessages.ItemQueryRq, entity.Id);
                responseTag = QbXmlUtils.ProcessResponseForTag(responseString, Constants.RESPONSE);
            }
            if (!string.IsNullOrEmpty(responseTag))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ItemResponse));
                System.Xml.XmlReader subReader = QbXmlUtils.GetXMLReader(responseString, "ItemQueryRs");
                // If the reader cannot be created, response stays null and the row is built as a
                // new item.
                var response = subReader != null ? (ItemResponse)serializer.Deserialize(subReader.ReadSubtree()) : null;
                if (response != null && response.Entities != null && response.Entities.Count > 0)
                {
                    // Only the first returned item is used, and finding it switches the context to
                    // an edit import.
                    item = response.Entities[0];
                    LOG.Debug(CommonLogMessages.ListAlreadyExistEntityType, entity.Name, item.GetType().Name, entity.RowNumber);
                    ctx.ImportType = ImportConstants.EDIT;

                    // The runtime class of the stored item is mapped to a type string by comparing
                    // class names. For example, an ItemInventory gets "Inventory", and a subtotal
                    // class gets the literal "Subtotal".
                    if (item.GetType().Name == typeof(ItemInventory).Name)
                    {
                        item.ItemType = ItemType.Inventory.ToString();
                    }
                    else if (item.GetType().Name == typeof(ItemNonInventory).Name)
                    {
                        item.ItemType = ItemType.NonInventory.ToString();
                    }
                    else if (item.GetType().Name == typeof(ItemService).Name)
                    {
                        item.ItemType = ItemType.Service.ToString();
                    }
                    else if (item.GetType().Name == "ItemSubtotal")
                    {
                        item.ItemType = "Subtotal";
                    }
                    else if (item.GetType().Name == typeof(ItemPayment).Name)
                    {
                        item.ItemType = typeof(ItemPayment).Name;
                    }
                    else
                    {
                        // Any other stored subtype keeps its class name, like payment items.
                        item.ItemType = item.GetType().Name;
                    }
                }
            }
            // Runs whether or not an item was found. A true result aborts the row with
            // DuplicateEntityException before any field is built.
            if (CheckAndAlertDuplicateList(job.JobContext, item))
            {
                LOG.Debug(CommonLogMessages.RowDataDuplicated, entity.RowNumber);
                throw new DuplicateEntityException();
            }

            if (!string.IsNullOrEmpty(entity.ItemType))
            {
                // The row's type text is lower-cased, CODE_ITEM is removed, and matches of
                // REGX_ONLY_ALPHABET are stripped before matching. The first code that matches
                // wins, so the order of the tests decides text that contains more than one code.
                string strItemTypeTmp = Regex.Replace(entity.ItemType.ToLower().Replace(Constants.CODE_ITEM, ""), Constants.REGX_ONLY_ALPHABET, "");
                if (strItemTypeTmp.Contains(Constants.CODE_NON_INVENTORY))
                {
                    entity.ItemType = ItemType.NonInventory.ToString();
                }
                else if (strItemTypeTmp.Contains(Constants.CODE_INVENTORY))
                {
                    entity.ItemType = ItemType.Inventory.ToString();
                }
                else if (strItemTypeTmp.Contains(Constants.CODE_SERVICE))
                {
                    entity.ItemType = ItemType.Service.ToString();
                }
                else
                {
                    // Any non-empty text that matches none of the codes is treated as a subtotal
                    // item.
                    entity.ItemType = "Subtotal";
                }
            }
            else
            {
                // A blank type in the row defaults to a service item.
                entity.ItemType = ItemType.Service.ToString();
            }
            // For an existing item, its stored type overrides the row's type, so a row cannot
            // change the subtype of an item already in the system.
            ctx.ItemType = (item != null && !string.IsNullOrEmpty(item.ItemType)) ? item.ItemType : entity.ItemType;

            if (!string.IsNullOrEmpty(ctx.ItemType))
            {
                ItemType type;
                // A case-insensitive parse turns, for example, "inventory" into the enum's
                // spelling "Inventory". A value that does not parse, such as "Subtotal", is kept
                // unchanged and later reaches the other-charge branch.
                ctx.ItemType = Enum.TryParse(ctx.ItemType, true, out type) ? type.ToString() : ctx.ItemType;
            }
            // The name and parent are resolved once, after the type is settled, and every branch
            // below uses this result.
            RefField nameField = Builder.Field.FieldItemBuilder.CreateFqnEntityNMinus1(job, ctx.Init(entity.Name), entity);
            if (ctx.ItemType == ItemType.Inventory.ToString())
            {
                // The cast matches, because ctx.ItemType came from this item whenever item is
                // non-null.
                ItemInventory inventory = (ItemInventory)item ?? new ItemInventory();

                // AddToRequestMap must run before the custom fields are built, because they are
                // keyed by this RequestId.
                inventory.RequestId = AddToRequestMap(job, priverioEntities, messageId);
                inventory.Name = nameField.Name;
                inventory.BarCode = FieldBarCodeBuilder.GetField(ctx, entity.BarCode, entity.AssignEvenIfUsed, entity.AllowOverride);
                inventory.ItemType = ItemType.Inventory.ToString();
                inventory.Parent = nameField.Parent;
                inventory.Class = FieldClassBuilder.GetField(job, ctx.Init(entity.Class));
                inventory.ManufacturerPartNumber = entity.ManufacturerPartNumber;
                // In this branch the unit-of-measure set is resolved only when the company has
                // units of measure enabled.
                if (job.JobContext.IsUnitOfMeasureEnabled)
                {
                    inventory.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, ctx.Init(entity.UnitOfMeasureSet));
                }
                inventory.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(entity.SalesTax));
                inventory.PurchaseTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(entity.PurchaseTaxCode));
                inventory.SalesDescription = entity.SalesDescription;
                inventory.SalesPrice = BuilderUtils.NumberTrim(entity.Price);
                // The account builder is given the expected account type and field name, so it can
                // check the account against them.
                inventory.IncomeAccount = FieldAccountBuilder.GetField(job, ctx.Init(entity.IncomeAccount, AccountConstants.INCOME_TYPE, Constants.INCOME_ACCOUNT, true));
                inventory.PurchaseDescription = entity.PurchaseDescription;
                inventory.PurchaseCost = BuilderUtils.NumberTrim(entity.PurchaseCost);
                inventory.COGSAccount = FieldAccountBuilder.GetField(job, ctx.Init(entity.COGSAccount, AccountConstants.COST_OF_GOODS_SOLD_TYPE, Constants.COGS_ACCOUNT, true));
                inventory.PrefVendor = FieldVendorBuilder.GetField(job, ctx.Init(entity.PrefVendor));
                inventory.AssetAccount = FieldAccountBuilder.GetField(job, ctx.Init(entity.AssetAccount, AccountConstants.OTHER_CURRENT_ASSET_TYPE, Constants.ASSET_ACCOUNT, true));
                inventory.ReorderPoint = BuilderUtils.NumberTrimExceptEMPTY(entity.ReorderPoint);
                inventory.Max = BuilderUtils.NumberTrim(entity.Max);
                inventory.QuantityOnHand = BuilderUtils.NumberTrim(entity.QuantityOnHand);
                inventory.TotalValue = BuilderUtils.NumberTrim(entity.TotalValue);
                inventory.InventoryDate = entity.InventoryDate;

                item = inventory;
            }
            else if (ctx.ItemType == ItemType.NonInventory.ToString())
            {
                ItemNonInventory nonInventory = (ItemNonInventory)item ?? new ItemNonInventory();

                nonInventory.RequestId = AddToRequestMap(job, priverioEntities, messageId);
                nonInventory.Name = nameField.Name;
                nonInventory.BarCode = FieldBarCodeBuilder.GetField(ctx, entity.BarCode, entity.AssignEvenIfUsed, entity.AllowOverride);
                nonInventory.ItemType = ItemType.NonInventory.ToString();
                nonInventory.Parent = nameField.Parent;
                nonInventory.Class = FieldClassBuilder.GetField(job, ctx.Init(entity.Class));
                nonInventory.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, ctx.Init(entity.UnitOfMeasureSet));
                nonInventory.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(entity.SalesTax));
                nonInventory.PurchaseTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(entity.PurchaseTaxCode));
                // When both income and expense accounts are present, a combined sales-and-purchase
                // block is built. With only an income account, a single block is built. Otherwise
                // an error is recorded under the INVALID_QUANTITY key.
                if (!string.IsNullOrEmpty(entity.IncomeAccount) && !string.IsNullOrEmpty(entity.ExpenseAccount))
                {
                    nonInventory.SalesAndPurchase = FieldSalesAndPurchaseBuilder.GetField(job, entity, ctx);
                }
                else if (!string.IsNullOrEmpty(entity.IncomeAccount))
                {
                    nonInventory.SalesOrPurchase = FieldSaleOrPurchaseBuilder.GetField(job, entity, ctx);
                }
                else
                {
                    ctx.CreateAndAddError(ImportConstants.INVALID_QUANTITY, ErrorConstants.errors[ImportConstants.INVALID_QUANTITY], null, true);
                }
                nonInventory.ManufacturerPartNumber = entity.ManufacturerPartNumber;
                item = nonInventory;
            }
            else if (ctx.ItemType == ItemType.Service.ToString())
            {
                // The same account selection as the non-inventory branch follows, but here
                // RequestId is assigned after the name and bar code.
                ItemService service = (ItemService)item ?? new ItemService();
                service.Name = nameField.Name;
                service.BarCode = FieldBarCodeBuilder.GetField(ctx, entity.BarCode, entity.AssignEvenIfUsed, entity.AllowOverride);
                service.ItemType = ctx.ItemType;
                service.Parent = nameField.Parent;
                service.RequestId = AddToRequestMap(job, priverioEntities, messageId);
                service.Class = FieldClassBuilder.GetField(job, ctx.Init(entity.Class));
                service.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, ctx.Init(entity.UnitOfMeasureSet));
                service.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(entity.SalesTax));
                service.PurchaseTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(entity.PurchaseTaxCode));
                if (!string.IsNullOrEmpty(entity.IncomeAccount) && !string.IsNullOrEmpty(entity.ExpenseAccount))
                {
                    service.SalesAndPurchase = FieldSalesAndPurchaseBuilder.GetField(job, entity, ctx);
                }
                else if (!string.IsNullOrEmpty(entity.IncomeAccount))
                {
                    service.SalesOrPurchase = FieldSaleOrPurchaseBuilder.GetField(job, entity, ctx);
                }
                else
                {
                    ctx.CreateAndAddError(ImportConstants.INVALID_QUANTITY, ErrorConstants.errors[ImportConstants.INVALID_QUANTITY], null, true);
                }
                item = service;
            }
            else
            {
                // The as-cast yields null for any stored item that is not an ItemOtherCharge, for
                // example a subtotal or a payment item. In that case a fresh ItemOtherCharge is
                // built instead of editing the stored object.
                ItemOtherCharge otherCharge = item as ItemOtherCharge ?? new ItemOtherCharge();
                otherCharge.Name = nameField.Name;
                otherCharge.BarCode = FieldBarCodeBuilder.GetField(ctx, entity.BarCode, entity.AssignEvenIfUsed, entity.AllowOverride);
                otherCharge.ItemType = ctx.ItemType;
                otherCharge.Parent = nameField.Parent;
                otherCharge.RequestId = AddToRequestMap(job, priverioEntities, messageId);
                otherCharge.Class = FieldClassBuilder.GetField(job, ctx.Init(entity.Class));
                otherCharge.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(entity.SalesTax));
                if (!string.IsNullOrEmpty(entity.IncomeAccount) && !string.IsNullOrEmpty(entity.ExpenseAccount))
                {
                    otherCharge.SalesAndPurchase = FieldSalesAndPurchaseBuilder.GetField(job, entity, ctx);
                }
                else if (!string.IsNullOrEmpty(entity.IncomeAccount))
                {
                    otherCharge.SalesOrPurchase = FieldSaleOrPurchaseBuilder.GetField(job, entity, ctx);
                }
                else
                {
                    ctx.CreateAndAddError(ImportConstants.INVALID_QUANTITY, ErrorConstants.errors[ImportConstants.INVALID_QUANTITY], null, true);
                }
                item = otherCharge;
            }

            // Applied after the switch, so every subtype gets the same active flag.
            item.IsActive = EnumConverterHelper.BooleanString(entity.IsActive);

            item.CustomFields = CustomFieldBuilder.GetListCustomField(job, entity.CustomFields, item.RequestId);

            // Warnings are copied to the row before the error check, so they are kept even when
            // the row then fails.
            if (ctx.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(ctx.Warnings);
            }

            // The null-conditional access means a context with no error list counts as error-free,
            // and the item is returned.
            if (ctx.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(CommonLogMessages.ContainsError, entity.RowNumber, ctx.ExecutionErrors?.Count);
                throw new ImportException(ctx.ExecutionErrors);
            }
            LOG.Debug(CommonLogMessages.BuildSucessfully, entity.RowNumber);
            return item;
        }
    }
}
