/*
 * Builds a price level from a group of rows, either an existing one found by the first row's name
 * or a new one. When the first row has a fixed percentage, that value alone is set. Otherwise
 * every row becomes one per-item price entry, and the currency is set from the first row. Each
 * entry needs a resolved item and either a custom price or an adjustment percentage with its base.
 * Row problems are appended to the BuilderContext and thrown together as an ImportException after
 * warnings are copied. A stopped job or a duplicate stops the build earlier.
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
    class PriceLevelBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(PriceLevelBuilder));

        /// <summary>
       /// This method builds the price level entity from the given rows
       /// </summary>
       /// <param name="job">ImportJob job</param>
       /// <param name="priverioEntities">List of PriceLevelEntity</param>
       /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // The first row supplies the name, fixed percentage and currency. An empty list fails
            // here, and a row of another type fails the cast.
            PriceLevelEntity priceLevelEntity = (PriceLevelEntity) priverioEntities[0];
            LOG.Debug("Started to build  the price level {0} for row {1} in import request {2}", priceLevelEntity.Name, priceLevelEntity.RowNumber, messageId);
            PriceLevel objPriceLevel = null;
            BuilderContext builderContext = new BuilderContext(priceLevelEntity.RowNumber) { LineNumber = priceLevelEntity.RowNumber };
            //Check if the required input parameters are provided.
            if (string.IsNullOrEmpty(priceLevelEntity.Name))
            {
                // Recorded rather than thrown, so the lookup and per-item checks still run and
                // their errors are reported alongside this one.
                builderContext.CreateAndAddError(ErrorConstants.PRICE_LEVEL_NAME_MANDATORY_BUT_NOT_PROVIDED, ErrorConstants.errors[ErrorConstants.PRICE_LEVEL_NAME_MANDATORY_BUT_NOT_PROVIDED]);
                LOG.Debug("Add error entity to builder context as mandatory field is not available in row {0}", priceLevelEntity.RowNumber);
            }
            builderContext.Init(priceLevelEntity.Name);
            string condition = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.PriceLevel);
            string Response = ProcessResponseForTag(condition);
            if (!string.IsNullOrEmpty(Response))
            {
                XmlSerializer objQueryResponse = new XmlSerializer(typeof(PriceLevel));
                XmlReader xmlReader = GetXMLReader(condition, EntityType.PriceLevel);
                // ReadSubtree confines deserialization to the current element. A null reader
                // leaves objPriceLevel null, so a new price level is built.
                objPriceLevel = xmlReader != null ? (PriceLevel)objQueryResponse.Deserialize(xmlReader.ReadSubtree()) : null;
                if (objPriceLevel != null)
                 {
                    builderContext.ImportType = ImportType.UPDATE;
                    LOG.Debug("Success in query for entity {0} in row {1}. Populate the builder context with the existing entities", priceLevelEntity.Name, priceLevelEntity.RowNumber);
                 }
            }

            // Runs before AddToRequestMap, so a rejected group never receives a RequestId.
            if (CheckAndAlertDuplicateList(job.JobContext, objPriceLevel))
            {
                LOG.Debug("Query found duplicate and alertDuplicate is true. Not building the object for row {0}", priceLevelEntity.RowNumber);
                throw new DuplicateEntityException();
            }

            objPriceLevel = objPriceLevel ?? new PriceLevel();
            objPriceLevel.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            objPriceLevel.Name = priceLevelEntity.Name;
            // A non-empty trimmed value selects fixed-percentage mode. The per-item branch below
            // and the currency are then skipped, and on update any existing PriceLevelPerItem is
            // left as it was.
            objPriceLevel.PriceLevelFixedPercentage = BuilderUtils.NumberTrim(priceLevelEntity.PriceLevelFixedPercentage);
            if(string.IsNullOrEmpty(objPriceLevel.PriceLevelFixedPercentage))
            {
                List<PriceLevelPerItem> priceLevelPerItems = new List<PriceLevelPerItem>();
                //To populate multivalued entity
                priverioEntities.ForEach(priverioEntity => {
                    PriceLevelEntity nestedPriceLevelEntity = (PriceLevelEntity) priverioEntity;
                    PriceLevelPerItem priceLevelPerItem = new PriceLevelPerItem();
                    // The item is resolved from each row, not only the first. Its result is
                    // checked after the price fields.
                    priceLevelPerItem.Item = FieldItemBuilder.GetField(job, builderContext.Init(nestedPriceLevelEntity.Item, null, ErrorConstants.ITEM_MANDATORY_BUT_NOT_PROVIDED, true));
                    string customPrice;
                    // The chained assignment sets the entry's CustomPrice and keeps the trimmed
                    // text for the test below. A non-empty custom price means the adjustment
                    // fields are not read.
                    priceLevelPerItem.CustomPrice = customPrice = BuilderUtils.NumberTrim(nestedPriceLevelEntity.CustomPrice);
                    if (string.IsNullOrEmpty(customPrice))
                    {
                        string adjustPercentage;
                        priceLevelPerItem.AdjustPercentage = adjustPercentage = BuilderUtils.NumberTrim(nestedPriceLevelEntity.AdjustPercentage);
                        // Without a custom price, both an adjustment percentage and a base are
                        // needed. A row with "10" but no AdjustRelativeTo gets the error instead,
                        // and its trimmed percentage stays on the entry.
                        if (!string.IsNullOrEmpty(adjustPercentage) && !string.IsNullOrEmpty(nestedPriceLevelEntity.AdjustRelativeTo))
                            priceLevelPerItem.AdjustRelativeTo = AdjustRelativeEnum(nestedPriceLevelEntity.AdjustRelativeTo);
                        else
                            builderContext.AppendError(ErrorConstants.PRICE_LEVEL_PER_ITEM_ADJUST_PERCENTAGE_RELATIVETO_OR_CUSTOM_PRICE_NOT_PROVIDED, ErrorConstants.errors[ErrorConstants.PRICE_LEVEL_PER_ITEM_ADJUST_PERCENTAGE_RELATIVETO_OR_CUSTOM_PRICE_NOT_PROVIDED]);

                    }

                    // This check runs after the price check, so one bad row can report both a
                    // price error and an item error.
                    if (priceLevelPerItem.Item == null || priceLevelPerItem.Item.ListID == null)
                    {
                        string errorMessage = string.Format(ErrorConstants.errors[ErrorConstants.PRICE_LEVEL_PER_ITEM_ITEM_DOES_NOT_EXIST], nestedPriceLevelEntity.Item);

                        builderContext.AppendError(ErrorConstants.PRICE_LEVEL_PER_ITEM_ITEM_DOES_NOT_EXIST, errorMessage);
                        // The second call repeats the message with this row's own RowNumber, so it
                        // can be traced to the nested row and not only to the first row.
                        builderContext.AppendError(ErrorConstants.PRICE_LEVEL_PER_ITEM_ITEM_DOES_NOT_EXIST, errorMessage, ErrorConstants.ITEM_MANDATORY_BUT_NOT_PROVIDED, priverioEntity.RowNumber);
                        // Returning from the lambda only skips this row. ForEach goes on with the
                        // next one, and the entry is not added.
                        return;
                    }
                    else
                    {
                        priceLevelPerItems.Add(priceLevelPerItem);
                    }
                });
                // With APPEND and existing entries the new ones are added after them without
                // removing repeats: 2 existing plus 3 good rows gives 5. Otherwise the list is
                // replaced and holds 3.
                if (objPriceLevel.PriceLevelPerItem != null && job.JobContext.ImportSetting.InsertStrategy == InsertStrategy.APPEND)
                    objPriceLevel.PriceLevelPerItem.AddRange(priceLevelPerItems);
                else
                    objPriceLevel.PriceLevelPerItem = priceLevelPerItems;
                // The currency is read only from the first row and only in per-item mode.
                objPriceLevel.Currency = FieldCurrencyBuilder.GetField(job, builderContext.Init(priceLevelEntity.Currency, null, ""));
            } 
            //to add all warnings collected in the current context into the originalDataEntity
            if (builderContext.Warnings?.Count > 0)
                (priceLevelEntity.Warnings ?? (priceLevelEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);

            // When ExecutionErrors is null the comparison is false, so a build with no errors
            // returns normally.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Errors while executing builder for row {0} . Error Count is {1} ", priceLevelEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                //Throws import exception with the errors cumulated while builder runs
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug("Finish building the object for row {0}. No errors present", priceLevelEntity.RowNumber);
            return objPriceLevel;
        }

        /// <summary>
        /// Maps free text to a relative-to value. Null or empty input returns null. Any other text
        /// that is not recognised falls back to "MarkUpFromCost".
        /// </summary>
        private static string AdjustRelativeEnum(string str)
        {
            string relativeTo = null;
            if (!string.IsNullOrEmpty(str))
            {
                // Lowercasing and dropping underscores lets "Is_Standard_Cost" match
                // "isstandardcost".
                str = str.ToLower().Replace("_", "");

                // "standard_list_price" becomes "standardlistprice" and so gives
                // "StandardListPrice". "markupfromcost" has no match of its own but gets
                // "MarkUpFromCost" through the fallback.
                if (str == "isstandardcost" || str == "standardcost") relativeTo = "StandardCost";
                else if (str == "ismarkupfromcost") relativeTo = "MarkUpFromCost";
                else if (str == "isstandardlistprice" || str == "standardlistprice") relativeTo = "StandardListPrice";
                else relativeTo = "MarkUpFromCost";
            }

            return relativeTo;

        }
    }
}
