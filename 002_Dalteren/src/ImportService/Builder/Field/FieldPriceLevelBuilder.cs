/*
 * Resolves price level names, either to a full PriceLevel object through GetField or to a
 * reference holding only a ListID through GetRefField. Both use the private FetchEntity. It first
 * checks the local store accessed through DBHelper by full name, and when that misses it queries
 * with FetchEntityByRegex. A hit from the query is written back to the store and the PriceLevelRet
 * element of the response is deserialized. Both public methods return null for an empty name and
 * add a not-defined warning when the name does not resolve.
 */
using System.Xml;
using System.Xml.Serialization;
using QBService;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// FieldPriceLevelBuilder class builds <code> Dalteren.PRIVERIO.PriceLevel </code> object for the name held by the builder context.
    /// The built object is retuned to the caller.
    /// </summary>
    class FieldPriceLevelBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldShipMethodBuilder));
        /// <summary>
        /// Looks up the price level named in the builder context.
        /// This method will return the PriceLevel object on success
        /// </summary>
        /// <param name="job">The Job Object</param>
        /// <param name="builderContext">Context holding the price level name</param>
        /// <returns>PriceLevel ojbect with filled data</returns>
        internal static Dalteren.PRIVERIO.PriceLevel GetField(ImportJob job, BuilderContext builderContext)
        {
            Dalteren.PRIVERIO.PriceLevel priceLevel = null;
            // An empty name returns null without a warning.
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                priceLevel = FetchEntity(job, builderContext);
                if (priceLevel == null)
                {
                    string warningMsg = string.Format(ErrorConstants.errors[ErrorConstants.NOT_DEFINED_IN_QBWARNING], InvalidCodes.PRICE_LEVEL, builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorConstants.NOT_DEFINED_IN_QBWARNING, warningMsg, InvalidCodes.PRICE_LEVEL);
                }
            }
            return priceLevel;
        }

        internal static FieldRefEntity GetRefField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity fieldRefEntity = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // A name that matches the fixed-percentage constant after trimming and lowercasing
                // skips the lookup entirely, and the constant itself becomes the ListID.
                if (builderContext.Name.Trim().ToLower() == Constants.PRICE_LEVEL_FIXED_PERCENTAGE)
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = Constants.PRICE_LEVEL_FIXED_PERCENTAGE;
                    return fieldRefEntity;
                }
                Dalteren.PRIVERIO.PriceLevel priceLevel = FetchEntity(job, builderContext);
                if (priceLevel != null)
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = priceLevel.ListID;
                }
                if (fieldRefEntity == null)
                {
                    string warningMsg = string.Format(ErrorConstants.errors[ErrorConstants.NOT_DEFINED_IN_QBWARNING], InvalidCodes.PRICE_LEVEL, builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorConstants.NOT_DEFINED_IN_QBWARNING, warningMsg, InvalidCodes.PRICE_LEVEL);
                }
            }
            return fieldRefEntity;
        }

        private static Dalteren.PRIVERIO.PriceLevel FetchEntity(ImportJob job, BuilderContext builderContext)
        {
            Dalteren.PRIVERIO.PriceLevel priceLevel = null;
            // EntityType is set on the shared context before the store lookup, which receives the
            // context; this overwrites any type left there by an earlier builder.
            builderContext.EntityType = EntityType.PriceLevel.ToString();
            GenericEntityDetail entity = DBHelper.FetchEntity(builderContext, LookUpStrategy.FULL_NAME);
            // On a store hit, the PriceLevel is copied field by field from the stored entity, and
            // no query is sent.
            if (entity != null)
            {
                priceLevel = new Dalteren.PRIVERIO.PriceLevel();
                priceLevel.ListID = entity.ListID;
                priceLevel.Name = entity.Name;
                priceLevel.PriceLevelFixedPercentage = entity.PriceLevelFixedPercentage;
                priceLevel.PriceLevelType = entity.PriceLevelType;
                priceLevel.PriceLevelPerItem = entity.PriceLevelPerItem;
                return priceLevel;
            }
            string response = FetchEntityByRegex(builderContext, EntityType.PriceLevel, null);
            // The ListID is read from the query response; an empty result means no price level
            // matched.
            string listID = QbXmlUtils.ProcessResponseForTag(response, Constants.XML_LIST_ID_NODE);
            if(!string.IsNullOrEmpty(listID))
            {
                // The name is stored under both name columns, so the next lookup of this name can
                // be answered from the store.
                DBHelper.Insert(new GenericEntityDetail(listID, EntityType.PriceLevel.ToString(), builderContext.Name, builderContext.Name, null));
                XmlSerializer xmlserializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.PriceLevel));
                XmlReader xmlreader = QbXmlUtils.GetXMLReader(response, Constants.COLUMN_PRICE_LEVEL_RET);
                // When the response has no PriceLevelRet element the result is null, even though
                // the ListID was already stored.
                priceLevel = (xmlreader != null ? (Dalteren.PRIVERIO.PriceLevel)xmlserializer.Deserialize(xmlreader.ReadSubtree()) : null);
            }
            else LOG.Debug("Price Level for the PRIVERIO {0} record not found for transaction index {1}. The record is ignored", builderContext.Name, builderContext.TxnNumber);
            return priceLevel;
        }

    }
}
