/*
 * Turns one or more import rows that describe the same sales tax group into an ItemSalesTaxGroup
 * ready to send. The first row supplies the name, bar code and description. It also drives the
 * lookup for an existing group, which is deserialized from the query response and updated instead
 * of created. Every row adds one sales tax item reference. The collected references extend or
 * replace the group's list, depending on the insert strategy. Warnings are copied back onto the
 * first row, and any execution errors gathered along the way are thrown together as one
 * ImportException at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImportService.PRIVERIO;
using ImportService.Builder.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;
using System.Xml.Serialization;
using ImportService.Helper;
using Dalteren.Mapping;

namespace ImportService.Builder.List
{
    class ItemSalesTaxGroupGroupBuilder : PRIVERIOBuilder
    {
      private static JobLogger LOG = JobLogger.getLogger(typeof(ItemSalesTaxGroupGroupBuilder));

      /// <summary>
      /// Hides the base GetQBEntity, so callers must dispatch through this type; priverioEntities must
      /// hold at least one ItemSalesTaxGroupEntity or the cast below throws.
      /// </summary>
      public static new QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
      {
        if (job.IsStopped)
        {
          throw new ImportInterruptedException();
        }
        var itemSalesTaxGroupGroupEntity = (Dalteren.Mapping.ItemSalesTaxGroupEntity)priverioEntities[0];
        LOG.Debug("Build ItemSalesTaxGroup {0} for line {1} with message ID '{2}'.", itemSalesTaxGroupGroupEntity.Name, itemSalesTaxGroupGroupEntity.RowNumber, messageId);
        ItemSalesTaxGroup currentEntity = null;

        var builderContext = new BuilderContext(itemSalesTaxGroupGroupEntity.RowNumber, false)
        {
          LineNumber = itemSalesTaxGroupGroupEntity.RowNumber
        };

        // A missing name is only recorded on the context; nothing here returns or throws, so the
        // lookup and the rest of the build still run before errors are checked at the end.
        if(string.IsNullOrEmpty(itemSalesTaxGroupGroupEntity.Name))
        {
          builderContext.CreateAndAddError(ErrorConstants.NAME_FLD, ErrorConstants.errors[ErrorConstants.NAME_FLD], ErrorConstants.ERR_TYPE_ERROR, true);
          LOG.Debug("Required fields are missing for line: {0}", itemSalesTaxGroupGroupEntity.RowNumber);
        }
        builderContext.Init(itemSalesTaxGroupGroupEntity.Name);
        string querystr = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.ItemSalesTaxGroup);

        if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(querystr, "ItemSalesTaxGroupQueryRs")))
        {

          var serializer =
                new XmlSerializer(typeof(ItemSalesTaxGroup));
          XmlReader reader = QbXmlUtils.GetXMLReader(querystr, "ItemSalesTaxGroupRet");
          // ReadSubtree limits deserialization to the matched element. If no reader comes back,
          // currentEntity stays null and the row is built as a new group.
          currentEntity = reader != null ? (ItemSalesTaxGroup)serializer.Deserialize(reader.ReadSubtree()) : null;
          if (currentEntity != null)
          {
            builderContext.ImportType = ImportTypeConstants.ExistingEntity;
            LOG.Debug("ItemSalesTaxGroup {0} for line {1} has an existing entity.", itemSalesTaxGroupGroupEntity.Name, itemSalesTaxGroupGroupEntity.RowNumber);
          }
        }
        
        // Check if we are not overriding entity and raise appropriate error
        if (CheckAndAlertDuplicateList(job.JobContext, currentEntity))
        {
          LOG.Debug("No Change update required for line: {0}", itemSalesTaxGroupGroupEntity.RowNumber);
          throw new DuplicateEntityException();
        }

        currentEntity = currentEntity ?? new ItemSalesTaxGroup();
        // Registration in the request map comes after the duplicate check, so a row rejected as a
        // duplicate never gets a RequestId.
        currentEntity.RequestId = AddToRequestMap(job, priverioEntities, messageId);

        currentEntity.Name = itemSalesTaxGroupGroupEntity.Name;
        currentEntity.BarCode = FieldBarCodeBuilder.GetField(builderContext, itemSalesTaxGroupGroupEntity.BarCodeValue, itemSalesTaxGroupGroupEntity.AssignEvenIfUsed, itemSalesTaxGroupGroupEntity.AllowOverride);
        currentEntity.ItemDescription = itemSalesTaxGroupGroupEntity.ItemDescription;

        //Generate ItemSalesTax lines
        List<FieldRefEntity> itemSalesTaxItemLines = new List<FieldRefEntity>();
        // Each row is cast to ItemSalesTaxGroupEntity, so a list that mixes row types fails here.
        // Rows for which the tax reference builder returns null add no line.
        foreach (ItemSalesTaxGroupEntity sitEntity in priverioEntities)
        {
          FieldRefEntity field = FieldItemSalesTaxBuilder.GetField(job, builderContext.Init(sitEntity.ItemSalesTax, null, Tags.ITEM_SALES_TAX_REF_TAG, true));
          if (field != null)
          {
            itemSalesTaxItemLines.Add(field);
          }
        }

        // Example: an existing group with 2 tax items and 3 rows that all resolve ends up with 5
        // under APPEND, with no de-duplication. It ends up with 3 under any other strategy or when
        // the group is new.
        if(currentEntity.ItemSalesTax != null && job.JobContext.ImportSetting.InsertStrategy == InsertStrategy.APPEND)
        {
          currentEntity.ItemSalesTax.AddRange(itemSalesTaxItemLines);
        }
        else
        {
          currentEntity.ItemSalesTax = itemSalesTaxItemLines;
        }

        // Warnings from every row's lookups land on the first row's entity, whose list is created
        // on first use.
        if (builderContext.Warnings?.Count > 0)
            (itemSalesTaxGroupGroupEntity.Warnings ?? (itemSalesTaxGroupGroupEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);

        if (builderContext.ExecutionErrors?.Count > 0)
        {
          LOG.Debug("For line: {0}, execution errors: {1}", itemSalesTaxGroupGroupEntity.RowNumber, builderContext.ExecutionErrors?.Count);
          throw new ImportException(builderContext.ExecutionErrors);
        }
        
        LOG.Debug("Builder has completed for line: {0}", itemSalesTaxGroupGroupEntity.RowNumber);

        return currentEntity;
      }
    }
}
