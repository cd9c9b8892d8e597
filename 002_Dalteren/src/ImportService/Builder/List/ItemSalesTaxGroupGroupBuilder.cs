/*
 * Turns a group of import rows into a sales tax group object. The object is either an existing
 * group found by the first row's name or a new one. The first row supplies the group's name, bar
 * code and description, and every row in the list adds one nested sales tax reference. Problems
 * are gathered on a BuilderContext while the method runs and thrown together as an ImportException
 * at the end. A stopped job or a duplicate aborts earlier with its own exception.
 */
#region "Header Section"

using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.PRIVERIO;
using ImportService.Helper;
using ImportService.Builder.Field;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using static Dalteren.Common.QbXmlUtils;
using System.Runtime.CompilerServices;

#endregion

namespace ImportService.Builder.List
{
    class ItemSalesTaxGroupGroupBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemSalesTaxGroupGroupBuilder));

        /// <summary>
       /// This method builds the sales tax group entity from the given rows
       /// </summary>
       /// <param name="job">ImportJob job</param>
       /// <param name="priverioEntities">List of ItemSalesTaxGroupEntity</param>
       /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // The stop flag is checked only on entry, so a job stopped during the lookup below
            // still finishes this build.
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // The first row stands for the whole group. An empty list fails here with an
            // out-of-range error, and a row of another entity type fails the cast.
            ItemSalesTaxGroupEntity itemSalesTaxEntity = (ItemSalesTaxGroupEntity) priverioEntities[0];
            LOG.Debug("Started to build  the sales tax group {0} for row {1} in import request {2}", itemSalesTaxEntity.Name, itemSalesTaxEntity.RowNumber, messageId);
            ItemSalesTaxGroup objItemSalesTaxGroup = null;
            BuilderContext builderContext = new BuilderContext(itemSalesTaxEntity.RowNumber) { LineNumber = itemSalesTaxEntity.RowNumber };
            //Check if the required input parameters are provided.
            if (string.IsNullOrEmpty(itemSalesTaxEntity.Name))
            {
                // A missing name is recorded rather than thrown, so the lookup and the field
                // building still run and the problem comes out with any others at the end.
                builderContext.CreateAndAddError(ErrorConstants.ITEM_SALES_TAX_GROUP_NAME_MANDATORY_BUT_NOT_PROVIDED, ErrorConstants.errors[ErrorConstants.ITEM_SALES_TAX_GROUP_NAME_MANDATORY_BUT_NOT_PROVIDED]);
                LOG.Debug("Add error entity to builder context as mandatory field is not available in row {0}", itemSalesTaxEntity.RowNumber);
            }
            builderContext.Init(itemSalesTaxEntity.Name);
            string condition = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.ItemSalesTaxGroup);
            // Only a non-empty result for this condition leads to reading back an existing group.
            // Otherwise objItemSalesTaxGroup stays null and a new group is built below.
            string Response = ProcessResponseForTag(condition);
            if (!string.IsNullOrEmpty(Response))
            {
                XmlSerializer objQueryResponse = new XmlSerializer(typeof(ItemSalesTaxGroup));
                XmlReader xmlReader = GetXMLReader(condition, EntityType.ItemSalesTaxGroup);
                // ReadSubtree limits deserialization to the current element and its children. A
                // null reader is treated the same as no match.
                objItemSalesTaxGroup = xmlReader != null ? (ItemSalesTaxGroup)objQueryResponse.Deserialize(xmlReader.ReadSubtree()) : null;
                if (objItemSalesTaxGroup != null)
                 {
                    builderContext.ImportType = ImportType.UPDATE;
                    LOG.Debug("Success in query for entity {0} in row {1}. Populate the builder context with the existing entities", itemSalesTaxEntity.Name, itemSalesTaxEntity.RowNumber);
                 }
            }

            // This test runs before AddToRequestMap, so a rejected row never gets a RequestId.
            if (CheckAndAlertDuplicateList(job.JobContext, objItemSalesTaxGroup))
            {
                LOG.Debug("Query found duplicate and alertDuplicate is true. Not building the object for row {0}", itemSalesTaxEntity.RowNumber);
                throw new DuplicateEntityException();
            }

            // On update the found object is reused, so any of its fields not assigned below keep
            // their existing values.
            objItemSalesTaxGroup = objItemSalesTaxGroup ?? new ItemSalesTaxGroup();
            objItemSalesTaxGroup.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            objItemSalesTaxGroup.Name = itemSalesTaxEntity.Name;
            objItemSalesTaxGroup.BarCode = FieldBarCodeBuilder.GetField(builderContext, itemSalesTaxEntity.BarCodeValue, itemSalesTaxEntity.AssignEvenIfUsed, itemSalesTaxEntity.AllowOverride);
            objItemSalesTaxGroup.ItemDescription = itemSalesTaxEntity.ItemDescription;
            List<FieldRefEntity> nestedItemSalesTaxes = new List<FieldRefEntity>();
            // Each row yields at most one reference. A null result from FieldItemSalesTaxBuilder
            // is skipped rather than added.
            foreach (ItemSalesTaxGroupEntity nestedItemSalesTax in priverioEntities)
            {
                FieldRefEntity itemSalesTax = FieldItemSalesTaxBuilder.GetField(job, builderContext.Init(nestedItemSalesTax.ItemSalesTax, null, ErrorConstants.LIST_ITEM_SALES_TAX_MANDATORY_BUT_NOT_PROVIDED, true));
                if (itemSalesTax != null)
                    nestedItemSalesTaxes.Add(itemSalesTax);
            }
            // With APPEND and an existing list, the new references go after the old ones and
            // repeats are not removed: 2 existing plus 3 rows gives 5. Any other strategy, or no
            // existing list, replaces the list, which gives 3.
            if (objItemSalesTaxGroup.ItemSalesTax != null && job.JobContext.ImportSetting.InsertStrategy == InsertStrategy.APPEND)
                objItemSalesTaxGroup.ItemSalesTax.AddRange(nestedItemSalesTaxes);
            else
                objItemSalesTaxGroup.ItemSalesTax = nestedItemSalesTaxes;
            //to add all warnings collected in the current context into the originalDataEntity
            if (builderContext.Warnings?.Count > 0)
                (itemSalesTaxEntity.Warnings ?? (itemSalesTaxEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);

            // Warnings were copied onto the row just above, so they stay there even when this
            // throw fails the build. A null error list makes the comparison false and counts as no
            // errors.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Errors while executing builder for row {0} . Error Count is {1} ", itemSalesTaxEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                //Throws import exception with the errors cumulated while builder runs
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug("Finish building the object for row {0}. No errors present", itemSalesTaxEntity.RowNumber);
            return objItemSalesTaxGroup;
        }
    }
}
