/*
 * Resolves price levels either as full PriceLevel objects or as plain references. Both public
 * methods share a private lookup that checks the local entity store through DBHelper first, then
 * queries by name on a miss and stores any non-empty PriceLevelQueryRs response. A failed lookup
 * adds a warning rather than an error. An empty name returns null without any lookup.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Runtime.CompilerServices;
using ImportService.PRIVERIO;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    class FieldPriceLevelBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldShipMethodBuilder));

        /// <summary>
        /// Returns the price level together with its fixed percentage, type and per-item details,
        /// or null when it is not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static PriceLevel GetField(ImportJob job, BuilderContext builderContext)
        {
            PriceLevel priceLevel = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                priceLevel = FetchEntity(job, builderContext);
                if (priceLevel == null)
                {
                    string errorMessage = string.Format(ErrorConstants.errors["priverio.EntityRef.Missing"], EntityType.PriceLevel, builderContext.Name);
                    builderContext.CreateAndAddWarning("priverio.EntityRef.Missing", errorMessage, EntityType.PriceLevel.ToString());
                }
            }
            return priceLevel;
        }
        /// <summary>
        /// Returns a reference carrying only the ListID, or null when nothing matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetRefField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity fieldRefEntity = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // The name is trimmed and lower-cased before comparison. For example, "  Base
                // PRICE " matches and returns the literal "Base Price" as its ListID with no
                // lookup and no warning.
                if (builderContext.Name.Trim().ToLower() == "base price")
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = "Base Price";
                    return fieldRefEntity;
                }
                PriceLevel priceLevel = FetchEntity(job, builderContext);
                if (priceLevel != null)
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = priceLevel.ListID;
                }
                if (fieldRefEntity == null)
                {
                    string errorMessage = string.Format(ErrorConstants.errors["priverio.EntityRef.Missing"], EntityType.PriceLevel, builderContext.Name);
                    builderContext.CreateAndAddWarning("priverio.EntityRef.Missing", errorMessage, EntityType.PriceLevel.ToString());
                }               
            }
            return fieldRefEntity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PriceLevel FetchEntity(ImportJob job, BuilderContext builderContext)
        {            
            PriceLevel priceLevel = null;
            // The store lookup is handed the whole context, so its entity type is set first. The
            // change stays on the shared context after this method returns.
            builderContext.EntityType = EntityType.PriceLevel.ToString();
            GenericEntityDetail objEntityDetail = DBHelper.FetchEntity(builderContext, LookUpStrategy.FULL_NAME);
            // A hit in the store builds the result from the stored detail fields and skips the
            // remote query.
            if (objEntityDetail != null)
            {
                priceLevel = new PriceLevel();
                priceLevel.ListID = objEntityDetail.ListID;
                priceLevel.Name = objEntityDetail.Name;
                priceLevel.PriceLevelFixedPercentage = objEntityDetail.PriceLevelFixedPercentage;
                priceLevel.PriceLevelType = objEntityDetail.PriceLevelType;
                priceLevel.PriceLevelPerItem = objEntityDetail.PriceLevelPerItem;
                return priceLevel;
            }

            // On a miss, the name is queried and the PriceLevelQueryRs part is extracted. A
            // non-empty part is inserted into the store, with the context name passed for both
            // name arguments, before the result is deserialised.
            string priceLevelHttpResponse = FetchEntityByRegex(builderContext, EntityType.PriceLevel, null);
            string tempResponse = QbXmlUtils.ProcessResponseForTag(priceLevelHttpResponse, "PriceLevelQueryRs");
            if (!string.IsNullOrEmpty(tempResponse))
            {
                DBHelper.Insert(new GenericEntityDetail(tempResponse, EntityType.PriceLevel.ToString(), builderContext.Name, builderContext.Name, null));
                XmlSerializer deserializer = new XmlSerializer(typeof(PriceLevel));
                // Only the PriceLevelRet subtree is deserialised. If no reader can be made, null
                // is returned even though the response was already stored.
                XmlReader reader = QbXmlUtils.GetXMLReader(priceLevelHttpResponse, "PriceLevelRet");
                priceLevel = reader == null ? null : (PriceLevel)deserializer.Deserialize(reader.ReadSubtree());
            }
            else
            {
                LOG.Debug("Entity {0} not found, transactionNumber is {1}", builderContext.Name, builderContext.TxnNumber);
            }
            return priceLevel;
        }
    }
}
