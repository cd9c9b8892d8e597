/*
 * Builds an item group from a parent row and its member rows, updating a stored group of the same
 * name when the lookup finds one. Errors from the name check and from every field lookup collect
 * in one BuilderContext and are thrown together at the end, after warnings are copied onto the
 * first entity. Member lines are built from every entity in the list, including the first.
 * Depending on the job's insert strategy, they are appended to the stored group's lines or replace
 * them.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using ImportService.Builder.Field;

namespace ImportService.Builder.List
{
    /// <summary>
    /// Builds an item group from its parent row plus every member row in priverioEntities; the first
    /// entity supplies the group fields.
    /// </summary>
    class ItemGroupBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemGroupBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            LOG.Debug(LogMessageCode.BUILDING_ENTITY, ((ItemGroupEntity)priverioEntities[0]).Name, ((ItemGroupEntity)priverioEntities[0]).RowNumber, messageId);
            ItemGroup itemGroup = null;
            BuilderContext builderContext = new BuilderContext();
            ItemGroupEntity itemGroupEnt = (ItemGroupEntity)priverioEntities[0];
            builderContext.LineNumber = itemGroupEnt.RowNumber;

            if (string.IsNullOrEmpty(itemGroupEnt.Name))
            {
                builderContext.CreateAndAddError("name", ErrorConstants.errors["name"], ErrorConstants.REQUIRED_FIELD, true);
                LOG.Debug(LogMessageCode.ROW_IS_THE_PARENT_OF_ALL_SUBSEQUENT_CHILD_ROWS, itemGroupEnt.RowNumber);
            }


            builderContext.Init(itemGroupEnt.Name, null, "", false);
            // The lookup is for an item of any kind; if GetXMLReader returns null, itemGroup stays
            // null and a new group is built.
            string query = FieldEntityRefBuilder.FetchEntityFromQuickBooks(builderContext, EntityType.Item);
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(query, Constants.RS_TAG)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ItemGroup));
                XmlReader reader = QbXmlUtils.GetXMLReader(query, Constants.ITEM_GROUP_XML_REF);
                itemGroup = (reader != null) ? (ItemGroup)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (itemGroup != null)
                {
                    builderContext.ImportType = Constants.Fields.ITEM_GROUP_IMPORT_TYPE;
                    LOG.Debug(LogMessageCode.ITEM_ALREADY_EXIST_INQBO, itemGroupEnt.Name, itemGroupEnt.RowNumber);
                }

            }

            // A duplicate row stops here, before a request id is assigned or any field lookup
            // runs.
            if (CheckAndAlertDuplicateList(job.JobContext, itemGroup))
            {
                LOG.Debug(LogMessageCode.ROW_ALREADY_PRESENT_NO_ACTION_REQUIRED, itemGroupEnt.RowNumber);
                throw new DuplicateEntityException();
            }

            itemGroup = itemGroup ?? new ItemGroup();

            // Assigned before the custom fields below, which are built with this id.
            itemGroup.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            itemGroup.Name = itemGroupEnt.Name;
            itemGroup.BarCode = FieldBarCodeBuilder.GetField(builderContext, itemGroupEnt.BarCodeValue, itemGroupEnt.AssignEvenIfUsed, itemGroupEnt.AllowOverride);
            itemGroup.ItemDesc = itemGroupEnt.Description;
            itemGroup.IsPrintItemsInGroup = EnumConverterHelper.BooleanString(itemGroupEnt.PrintItems);
            // The unit-of-measure set is resolved only when the job has the feature enabled;
            // otherwise the property keeps its fetched value or stays unset.
            if (job.JobContext.IsUnitOfMeasureEnabled)
            {
                itemGroup.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, builderContext.Init(itemGroupEnt.UnitOfMeasureSet, null, "", false));
            }

            List<ItemGroupLine> itemGroupsList = new List<ItemGroupLine>();
            // The foreach cast throws if any entity is not an ItemGroupEntity. The parent row is
            // included, so its own item columns become the first line.
            foreach (ItemGroupEntity itemsInGroupEnt in priverioEntities)
            {
                ItemGroupLine itemGroupLines = new ItemGroupLine();

                itemGroupLines.Item = FieldItemBuilder.GetField(job, builderContext.Init(itemsInGroupEnt.Item, null, Dalteren.Common.Constants.AccountTypes.NON_POSTING, true));
                itemGroupLines.Quantity = BuilderUtils.PositiveNumberTrim(itemsInGroupEnt.Quantity);
                itemGroupLines.UnitOfMeasureSet = itemsInGroupEnt.ItemUnitOfMeasure;

                // A line is kept when any of item, quantity or unit of measure is present; e.g. a
                // row with no item but quantity "2" is still added, while a row with all three
                // empty is dropped.
                if(itemGroupLines.Item != null || !string.IsNullOrEmpty(itemGroupLines.Quantity) || !string.IsNullOrEmpty(itemGroupLines.UnitOfMeasureSet))
                    itemGroupsList.Add(itemGroupLines);


            }

            // With APPEND and a stored group that already has lines, the new lines go after the
            // stored ones; in every other case the stored lines are replaced.
            if (itemGroup.ItemGroupLines != null && (job.JobContext.ImportSetting.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.APPEND))
            {
                itemGroup.ItemGroupLines.AddRange(itemGroupsList);
            }
            else itemGroup.ItemGroupLines = itemGroupsList;

            if (itemGroupsList.Count ==0)
            {
                //We do not have validations that will keep the insertion of incomplete child rows. So If all the child rows go down that validation
                //Then well set the itemGroupLines as null so that it has no impact
                itemGroup.ItemGroupLines = null;
            }
            
            // Custom fields are taken from the first entity only.
            itemGroup.CustomFields = CustomFieldBuilder.GetListCustomField(job, itemGroupEnt.CustomFields, itemGroup.RequestId);

            if (builderContext.Warnings?.Count > 0)
            {
                (itemGroupEnt.Warnings ?? (itemGroupEnt.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            // Errors from any member row's item lookup land in the same context, so one bad member
            // rejects the whole group.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(LogMessageCode.SKIPPING_ROW, itemGroupEnt.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug(LogMessageCode.PRIVERIO_ENTITY_BUILD_SUCCESS, itemGroupEnt.RowNumber);

            return itemGroup;


        }

    }
}
