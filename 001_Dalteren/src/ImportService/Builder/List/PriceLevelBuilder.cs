/*
 * Builds a PriceLevel from one or more import rows that share a price level name. The first row
 * provides the name, fixed percentage and currency, and it drives the lookup of an existing level.
 * When no fixed percentage is given, every row becomes a per-item price line. Each line needs a
 * resolvable item plus either a custom price or an adjustment percentage with a relative-to basis,
 * which AdjustRelativeEnum normalizes. Per-item lines are appended to or replace the existing list
 * according to the insert strategy, and all collected errors are thrown at the end.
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
    class PriceLevelBuilder : PRIVERIOBuilder
    {
      private static JobLogger LOG = JobLogger.getLogger(typeof(PriceLevelBuilder));

      public static new QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
      {
        if (job.IsStopped)
        {
          throw new ImportInterruptedException();
        }
        var priceLevelEntity = (Dalteren.Mapping.PriceLevelEntity)priverioEntities[0];
        LOG.Debug("Build PriceLevel {0} for line {1} with message ID '{2}'.", priceLevelEntity.Name, priceLevelEntity.RowNumber, messageId);
        PriceLevel currentEntity = null;

        var builderContext = new BuilderContext(priceLevelEntity.RowNumber, false)
        {
          LineNumber = priceLevelEntity.RowNumber
        };

        // The build continues after a missing name; the recorded error only matters when
        // ExecutionErrors is checked at the end.
        if(string.IsNullOrEmpty(priceLevelEntity.Name))
        {
          builderContext.CreateAndAddError(ErrorConstants.NAME_FLD, ErrorConstants.errors[ErrorConstants.NAME_FLD], ErrorConstants.ERR_TYPE_ERROR, true);
          LOG.Debug("Required fields are missing for line: {0}", priceLevelEntity.RowNumber);
        }
        builderContext.Init(priceLevelEntity.Name);
        string querystr = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.PriceLevel);

        if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(querystr, "PriceLevelQueryRs")))
        {

          var serializer =
                new XmlSerializer(typeof(PriceLevel));
          XmlReader reader = QbXmlUtils.GetXMLReader(querystr, "PriceLevelRet");
          currentEntity = reader != null ? (PriceLevel)serializer.Deserialize(reader.ReadSubtree()) : null;
          if (currentEntity != null)
          {
            builderContext.ImportType = ImportTypeConstants.ExistingEntity;
            LOG.Debug("PriceLevel {0} for line {1} has an existing entity.", priceLevelEntity.Name, priceLevelEntity.RowNumber);
          }
        }
        
        // Check if we are not overriding entity and raise appropriate error
        if (CheckAndAlertDuplicateList(job.JobContext, currentEntity))
        {
          LOG.Debug("No Change update required for line: {0}", priceLevelEntity.RowNumber);
          throw new DuplicateEntityException();
        }

        currentEntity = currentEntity ?? new PriceLevel();
        // Reached only when the duplicate check passes, so a rejected row is never added to the
        // request map.
        currentEntity.RequestId = AddToRequestMap(job, priverioEntities, messageId);

        currentEntity.Name = priceLevelEntity.Name;
        currentEntity.PriceLevelFixedPercentage = BuilderUtils.NumberTrim(priceLevelEntity.PriceLevelFixedPercentage);

        // Fixed percentage and per-item pricing exclude each other here. When the trimmed
        // percentage is non-empty, item lines and currency are skipped entirely, and rows after
        // the first only feed the request map.
        if (string.IsNullOrEmpty(currentEntity.PriceLevelFixedPercentage))
        {
          List<PriceLevelPerItem> priceLevelPerItems = new List<PriceLevelPerItem>();

          //Generate PriceLevelPerItem lines        
          priverioEntities.ForEach((priverioEntity) => {
            Dalteren.Mapping.PriceLevelEntity priceLevelEntityLine = (Dalteren.Mapping.PriceLevelEntity)priverioEntity;
            PriceLevelPerItem temp = new PriceLevelPerItem();
            // Every row, the first included, yields a candidate line. Its item reference is
            // resolved through the shared builderContext, re-initialised for that row's item and
            // the item tag.
            temp.Item = FieldItemBuilder.GetField(job, builderContext.Init(priceLevelEntityLine.Item, null, Tags.ITEM_REF_TAG, true));
            string result = temp.CustomPrice = BuilderUtils.NumberTrim(priceLevelEntityLine.CustomPrice);

            // A custom price takes precedence. Otherwise AdjustPercentage is assigned before the
            // relative-to check, so a row with a percentage but no basis keeps the percentage on
            // the line yet still gets a CUSTOM_PRICE_FLD error.
            if(string.IsNullOrEmpty(result))
            {
              if(!string.IsNullOrEmpty(temp.AdjustPercentage = BuilderUtils.NumberTrim(priceLevelEntityLine.AdjustPercentage)) && !string.IsNullOrEmpty(priceLevelEntityLine.AdjustRelativeTo))
              {
                temp.AdjustRelativeTo = AdjustRelativeEnum(priceLevelEntityLine.AdjustRelativeTo);
              }
              else
              {
                builderContext.AppendError(ErrorConstants.CUSTOM_PRICE_FLD, ErrorConstants.errors[ErrorConstants.CUSTOM_PRICE_FLD], null);
              }
            }

            // A line whose item did not resolve to a ListID is left out of the list. An error is
            // appended both without a tag and with the item tag plus that row's own number.
            if(temp.Item == null || temp.Item.ListID == null)
            {
              string errorMessage = string.Format(ErrorConstants.errors[ErrorConstants.ITEM_FLD], priceLevelEntityLine.Item);
              builderContext.AppendError(ErrorConstants.ITEM_FLD, errorMessage, null);
              builderContext.AppendError(ErrorConstants.ITEM_FLD, errorMessage, Tags.ITEM_REF_TAG, priverioEntity.RowNumber);
            }
            else
            {
              priceLevelPerItems.Add(temp);
            }
          });

          //Assign PriceLevelPerItem to PriceLevel
          if(currentEntity.PriceLevelPerItem != null && job.JobContext.ImportSetting.InsertStrategy == InsertStrategy.APPEND)
          {
            // Example: under APPEND, 4 stored lines and 2 valid rows give 6 lines. Otherwise the
            // list becomes exactly the valid rows.
            currentEntity.PriceLevelPerItem.AddRange(priceLevelPerItems);
          }
          else
          {
            currentEntity.PriceLevelPerItem = priceLevelPerItems;
          }

          // Currency is read from the first row only and is set only on the per-item path.
          currentEntity.Currency = FieldCurrencyBuilder.GetField(job, builderContext.Init(priceLevelEntity.Currency));
        }

        if (builderContext.Warnings?.Count > 0)
            (priceLevelEntity.Warnings ?? (priceLevelEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);

        if (builderContext.ExecutionErrors?.Count > 0)
        {
          LOG.Debug("For line: {0}, execution errors: {1}", priceLevelEntity.RowNumber, builderContext.ExecutionErrors?.Count);
          throw new ImportException(builderContext.ExecutionErrors);
        }
        
        LOG.Debug("Builder has completed for line: {0}", priceLevelEntity.RowNumber);

        return currentEntity;
      }

      /// <summary>
      /// Normalizes a free-text basis by lowercasing it and removing spaces, then maps it. For
      /// example, "Preferred Vendor Cost" becomes "preferredvendorcost" and returns
      /// CurrentPurchaseCost. "standardcost" and "latestpurchasecost" give StandardCost, and
      /// "fixedamount" and "prepriceleveladjustment" give FixedAmount. Any other non-empty text
      /// falls back to CurrentPurchaseCost, and null or empty input returns null.
      /// </summary>
      private static string AdjustRelativeEnum(string str)
      {
        string relativeTo = null;
        if (!string.IsNullOrEmpty(str))
        {
          str = str.ToLower().Replace(" ", "");
          if (str == "standardcost" || str == "latestpurchasecost")
          {
            relativeTo = "StandardCost";
          }
          else if (str == "preferredvendorcost")
          {
            relativeTo = "CurrentPurchaseCost";
          }
          else if (str == "fixedamount" || str == "prepriceleveladjustment")
          {
            relativeTo = "FixedAmount";
          }
          else
          {
            relativeTo = "CurrentPurchaseCost";
          }
        }
        return relativeTo;
      }
    }
}
