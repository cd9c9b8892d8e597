/*
 * Builds one item-group request from a set of rows. The first row supplies the group's own fields,
 * and every row, the first included, may supply one component line. The group is looked up by name
 * among items: a found group is updated, otherwise a new one is created. All rows share one
 * BuilderContext, so an error on any line fails the whole group in the single ImportException
 * thrown at the end. Warnings are copied onto the first row only.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ImportService.Builder.List
{
    internal class ItemGroupBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemGroupBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            // Every element of priverioEntities must be an ItemGroupEntity, because both this cast
            // and the foreach below cast each one.
            var entity = (ItemGroupEntity)priverioEntities[0];

            LOG.Debug("{Id}, Row:{RowNumber}, RequestId:{RequestId}", entity.Name, entity.RowNumber, messageId);

            ItemGroup record = null;

            var context = new BuilderContext(entity.RowNumber) { LineNumber = entity.RowNumber };

            if (string.IsNullOrEmpty(entity.Name))
            {
                context.CreateAndAddError(Constants.ItemGroupNotNull, ErrorConstants.errors[Constants.ItemGroupNotNull], Constants.Memo, true);
                LOG.Debug("{Row} Validation failed. Id is missing", entity.RowNumber);
            }

            context.Init(entity.Name);

            var qbResponse = FieldEntityRefBuilder.FetchEntityFromQuickBooks(context, EntityType.Item);

            // Deserialize response from endpoint
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(qbResponse, BaseFieldType.MessageResponse)))
            {
                var serializer = new XmlSerializer(typeof(ItemGroup));
                var xmlReader = QbXmlUtils.GetXMLReader(qbResponse, BaseFieldType.ItemGroupRet);
                // The lookup runs against the general Item type, but only an ItemGroupRet element
                // is deserialised. Without one, record stays null and the group is built as new.
                record = xmlReader == null ? null : (ItemGroup)serializer.Deserialize(xmlReader.ReadSubtree());

                //update as update
                if (record != null)
                {
                    context.ImportType = Constants.UpdateType; // Update record
                    LOG.Debug("{Id}, record Found: {RowNumber}", entity.Name, entity.RowNumber);
                }
            }

            // Alert user if duplicated record and specific alert level setting
            if (CheckAndAlertDuplicateList(job.JobContext, record))
            {
                LOG.Debug("Row:{RowNumber} Validation failed. Duplicate list found with the same name in deactive status", entity.RowNumber);
                throw new DuplicateEntityException();
            }

            record = record ?? new ItemGroup();

            record.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            record.Name = entity.Name;
            record.BarCode = FieldBarCodeBuilder.GetField(context, entity.BarCodeValue, (bool)entity.AssignEvenIfUsed, (bool)entity.AllowOverride);
            record.ItemDesc = entity.Description;
            record.IsPrintItemsInGroup = EnumConverterHelper.BooleanString((bool)entity.PrintItems);

            // The unit-of-measure set is written only when the job context enables it; otherwise a
            // fetched value is left as it was.
            if (job.JobContext.IsUnitOfMeasureEnabled)
            {
                record.UnitOfMeasureSet = FieldUnitOfMeasureSetBuilder.GetField(job, context.Init(entity.UnitOfMeasureSet));
            }

            // init itemGroupLines
            var itemGroupLines = new List<ItemGroupLine>();

            foreach (ItemGroupEntity entityLine in priverioEntities)
            {
                ItemGroupLine line = new ItemGroupLine();
                line.Item = FieldItemBuilder.GetField(job, context.Init(entityLine.Item, null, ExpectedReceivedType.NotSpecial, true));
                line.Quantity = BuilderUtils.PositiveNumberTrim(entityLine.Quantity);
                line.UnitOfMeasureSet = entityLine.ItemUnitOfMeasure;

                // A row becomes a line only if its item reference, trimmed quantity or unit is
                // non-empty. For example, three rows where the second has all three empty yield
                // two lines.
                if (line.Item != null || !string.IsNullOrEmpty(line.Quantity) || !string.IsNullOrEmpty(line.UnitOfMeasureSet))
                {
                    itemGroupLines.Add(line);
                }
            }

            // Appending needs both the APPEND strategy and existing lines on the fetched record.
            // In every other case the new lines replace whatever was there.
            if (record.ItemGroupLines != null && job.JobContext.ImportSetting.InsertStrategy == InsertStrategy.APPEND)
            {
                record.ItemGroupLines.AddRange(itemGroupLines);
            }
            else
            {
                record.ItemGroupLines = itemGroupLines;
            }

            if (itemGroupLines.Count == 0)
            {
                // This runs after the merge, so when no row yields a line the property becomes
                // null even in APPEND mode, which drops any lines read from the existing group.
                record.ItemGroupLines = null;
            }

            // Custom fields are built with the request id, so this call must follow
            // AddToRequestMap.
            record.CustomFields = CustomFieldBuilder.GetListCustomField(job, entity.CustomFields, record.RequestId);

            // System warnings
            if (context.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            // Alert all errors
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Row:{RowNumber} Error Count:{ExecutionErrorsCount}", entity.RowNumber, context.ExecutionErrors?.Count);
                // Because the context is shared, an error from any single line rejects the whole
                // group here.
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("{Row} Success", entity.RowNumber);
            return record;
        }
    }
}
