/*
 * Turns a group of row entities into one inventory assembly item. The first entity supplies the
 * item's own fields, and every entity in the list that names an inventory item can add a component
 * line. An existing assembly is found by name, or by the row's Id under the CHECK_LIST_ID
 * strategy, and is updated in place; otherwise a new one is built. Account, vendor, class and
 * other references are resolved through the shared BuilderContext, which is re-initialized before
 * each lookup and collects the warnings and errors checked at the end.
 */
namespace ImportService.Builder.List
{
    using ImportService.Builder.Field;
    using ImportService.PRIVERIO;
    using ImportService.Helper;
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using Dalteren.Mapping;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// ItemAssemblyBuilder
    /// </summary>
    internal class ItemAssemblyBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemAssemblyBuilder));

        /// <summary>
        /// GetQBEntity
        /// </summary>
        /// <param name="job"></param>
        /// <param name="messageId"></param>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            // Only the first entity's header fields are used; the list must be non-empty and hold
            // ItemAssemblyEntity values.
            ItemAssemblyEntity entity = (ItemAssemblyEntity)priverioEntities[0];
            LOG.Debug(MessageResource.NextValue, entity.Name, entity.RowNumber, messageId);
            ItemAssembly itemAssembly = null;
            BuilderContext builderContext = new BuilderContext(entity.RowNumber, false);
            builderContext.LineNumber = entity.RowNumber;

            if (string.IsNullOrEmpty(entity.Name))
            {
                // Recorded rather than thrown, so the row is still fully processed and the error
                // surfaces in the ImportException at the end.
                builderContext.CreateAndAddError(ErrorConstants.ERR_ITEM_NAME_EMPTY_CONSTANT, ErrorConstants.errors[ErrorConstants.ERR_ITEM_NAME_EMPTY_CONSTANT], PriverioConstants.PRIVERIO_SEVERITY_ERROR, true);
                LOG.Debug(MessageResource.EmptyField, entity.RowNumber);
            }

            builderContext.Init(entity.Name, null, string.Empty, false);

            string entityResponse = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.ItemInventoryAssembly, null);
            string listId = QbXmlUtils.ProcessResponseForTag(entityResponse, TAG_ListID);
            // The Id lookup runs only under CHECK_LIST_ID and only when the name lookup found no
            // ListID.
            if (((ListInsertStrategy) job.JobContext.ImportSetting.ListInsertStrategy) == ListInsertStrategy.CHECK_LIST_ID && string.IsNullOrEmpty(listId))
            {
                entityResponse = FindListById(TAG_ItemInventoryAss, entity.Id);
                listId = QbXmlUtils.ProcessResponseForTag(entityResponse, TAG_ListID);
            }

            if (!string.IsNullOrEmpty(listId))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ItemAssembly));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(entityResponse, TAG_ItemInventoryAssembly);
                // A missing reader leaves itemAssembly null, so a new assembly is created below.
                itemAssembly = (xmlReader != null) ? (ItemAssembly)xmlSerializer.Deserialize(xmlReader.ReadSubtree()) : null;
                if (itemAssembly != null)
                {
                    builderContext.ImportType = PriverioConstants.PRIVERIO_IMPORT_TYPE_UPDATE; ;
                    LOG.Debug(MessageResource.FoundList, entity.Name, entity.RowNumber);
                }
            }

            // Checked before AddToRequestMap, so a rejected duplicate is never registered.
            if (CheckAndAlertDuplicateList(job.JobContext, itemAssembly))
            {
                LOG.Debug(MessageResource.DuplicateIgnore, entity.RowNumber);
                throw new DuplicateEntityException();
            }

            itemAssembly = (itemAssembly == null) ? new ItemAssembly() : itemAssembly;
            itemAssembly.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            itemAssembly.Name = entity.Name;
            itemAssembly.BarCode = FieldBarCodeBuilder.GetField(builderContext, entity.BarCode, entity.AssignEvenIfUsed, entity.AllowOverride);
            itemAssembly.Class = FieldClassBuilder.GetField(job, builderContext.Init(entity.Class, null, string.Empty, false));
            // ItemType is set on the shared context before the full-name helper runs and stays set
            // for all later lookups in this method.
            builderContext.ItemType = ApplicationConstants.ITEM_TYPE_INVENTORY;
            RefField FqnRefEntity = FieldItemBuilder.CreateFqnEntityNMinus1(job, builderContext.Init(entity.Name, null, string.Empty, false), entity);

            FieldEntityRefBuilder.FetchEntity(job, builderContext.Init(entity.Parent, null, string.Empty, false), EntityType.ItemInventoryAssembly, LookUpStrategy.FULL_NAME);
            // FullName match check & update
            if (FqnRefEntity != null)
            {
                // When the helper returns a reference, its Name and Parent replace the plain name
                // assigned above.
                itemAssembly.Name = FqnRefEntity.Name;
                itemAssembly.Parent = FqnRefEntity.Parent;
            }
            itemAssembly.ManufacturerPartNumber = entity.ManufacturerPartNumber;
            // The unit of measure set is resolved only when the job context has it enabled;
            // otherwise the field keeps its current value.
            if (job.JobContext.IsUnitOfMeasureEnabled) itemAssembly.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, builderContext.Init(entity.UnitOfMeasureSet, null, string.Empty, false));
            itemAssembly.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(entity.SalesTax, null, string.Empty, false));
            itemAssembly.SalesDescription = entity.SalesDescription;
            itemAssembly.SalesPrice = BuilderUtils.NumberTrim(entity.SalesPrice);
            // Each account lookup passes its own default AssignTo key and a true flag to Init,
            // unlike the plain lookups that pass null and false.
            itemAssembly.IncomeAccount = FieldAccountBuilder.GetField(job, builderContext.Init(entity.IncomeAccount, Dalteren.Mapping.ReleaseEntity.AssignTo.DEFAULT_INCOME_ACCOUNT, string.Empty, true));
            itemAssembly.PurchaseDescription = entity.PurchaseDescription;
            itemAssembly.PurchaseCost = BuilderUtils.NumberTrim(entity.PurchaseCost);
            itemAssembly.COGSAccount = FieldAccountBuilder.GetField(job, builderContext.Init(entity.COGSAccount, Dalteren.Mapping.ReleaseEntity.AssignTo.DEFAULT_COGS_ACCOUNT, string.Empty, true));
            itemAssembly.PrefVendor = FieldVendorBuilder.GetField(job, builderContext.Init(entity.PrefVendor, null, string.Empty, false));
            itemAssembly.AssetAccount = FieldAccountBuilder.GetField(job, builderContext.Init(entity.AssetAccount, Dalteren.Mapping.ReleaseEntity.AssignTo.DEFAULT_ASSET_ACCOUNT, string.Empty, true));
            // BuildPoint, Max and QuantityOnHand use different trim helpers from the price and
            // value fields, so their input rules differ.
            itemAssembly.BuildPoint = BuilderUtils.NumberTrimExceptEMPTY(entity.BuildPoint);
            itemAssembly.Max = BuilderUtils.PositiveNumberTrim(entity.Max);
            itemAssembly.QuantityOnHand = BuilderUtils.PositiveNumberTrim(entity.QuantityOnHand);
            itemAssembly.TotalValue = BuilderUtils.NumberTrim(entity.TotalValue);
            itemAssembly.InventoryDate = entity.InventoryDate;
            itemAssembly.IsActive = EnumConverterHelper.BooleanString(entity.IsActive);
            List<ItemInventoryAssemblyLine> assemblyLines = new List<ItemInventoryAssemblyLine>();
            // The cast in the foreach throws if any entity is not an ItemAssemblyEntity; rows with
            // no InventoryItem add no line.
            foreach (ItemAssemblyEntity lineEntity in priverioEntities)
            {
                if (lineEntity != null && lineEntity.InventoryItem != null)
                {
                    ItemInventoryAssemblyLine line = new ItemInventoryAssemblyLine();
                    line.ItemInventory = FieldItemBuilder.GetField(job,
                        builderContext.Init(lineEntity.InventoryItem, null, string.Empty, true));
                    line.Quantity = BuilderUtils.PositiveNumberTrim(lineEntity.Quantity);
                    // A line is kept if either its item resolved or a quantity remains after
                    // trimming.
                    if (line.ItemInventory != null || !string.IsNullOrEmpty(line.Quantity)) assemblyLines.Add(line);
                }
            }
            itemAssembly.ItemInventoryAssemblyLine = assemblyLines;
            // An assembly with no usable component rows gets null here instead of an empty list.
            if (assemblyLines.Count == 0) itemAssembly.ItemInventoryAssemblyLine = null;

            itemAssembly.CustomFields = CustomFieldBuilder.GetListCustomField(job,
                entity.CustomFields, itemAssembly.RequestId);

            // Warnings are copied before the error check, so they stay on the entity even when the
            // row is then rejected.
            if (builderContext.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(MessageResource.CreateListErrors, entity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug(MessageResource.NextValueSuccess, entity.RowNumber);
            return itemAssembly;
        }
    }
}
