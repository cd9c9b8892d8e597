/*
 * Resolves a Terms name to a QuickBooks list id for a transaction field, creating the Terms record
 * when it cannot be found. GetField first calls FetchEntity, which checks the local database and
 * then queries QuickBooks through QBReadService, storing any id it finds. If that yields nothing,
 * GetField calls CreateEntity, which sends an add request through QBUpsertService. When both fail,
 * a not-in-system warning is added to the builder context and a reference with an empty id is
 * returned.
 */
using System;
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;
using QBService;
using ImportService.Helper;
using ImportService.PRIVERIO;
using static ImportService.Builder.Field.FieldEntityRefBuilder;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// This class is used to process and build Terms field element.
    /// </summary>
    class FieldTermsBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldTermsBuilder));

        /// <summary>
        /// This method returns FieldRefEntity for Terms by querying into database with the given name. If not available in database, QBWC will be contacted to query Terms.
        /// </summary>
        /// <param name="job">ImportJob - Reference of current ImportJob for querying Terms</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to field</param>
        /// <returns>FieldRefEntity - contains Terms instance</returns>
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            var field = new FieldRefEntity();
            // An empty name produces a reference with no ListID and no warning.
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listId = FetchEntity(job, builderContext);
                // FetchEntity returns an empty string, not null, on a miss, so IsNullOrEmpty is
                // needed here rather than a null check.
                if (string.IsNullOrEmpty(listId))
                    listId = CreateEntity(job, builderContext);
                field.ListID = listId;
                // A missing id is only a warning, so the transaction keeps building with an empty
                // Terms reference.
                if (string.IsNullOrEmpty(listId))
                {
                    string errorMsg = string.Format(ErrorConstants.errors[IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM], ErrorConstants.ENTITY_NAMES[EntityType.Terms], builderContext.Name);
                    builderContext.CreateAndAddWarning(IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM, errorMsg, ErrorConstants.ENTITY_NAMES[EntityType.Terms]);
                }
            }
            return field;
        }

        /// <summary>
        /// This method fetch Terms entity from database with the name given in BuilderContext
        /// </summary>
        /// <param name="job">ImportJob</param>
        private static string FetchEntity(ImportJob job, BuilderContext builderContext)
        {
            // The entity type is written onto the shared context before the database lookup, which
            // receives only the context and the lookup strategy.
            builderContext.EntityType = EntityType.Terms.ToString();
            GenericEntityDetail genericEntityDetail = DBHelper.FetchEntity(builderContext, LookUpStrategy.FULL_NAME);
            string entityId;

            // A database row with an empty ListID counts as a miss and falls through to the
            // QuickBooks query.
            if (genericEntityDetail != null && !string.IsNullOrEmpty(genericEntityDetail.ListID))
            {
                return genericEntityDetail.ListID;
            }
            else
            {
                var idKeyPair = "";
                entityId = "";
                XmlDocument doc = new XmlDocument();
                // The query is a qbXML envelope at the session's MaxVersion, holding one Terms
                // query element whose single child carries the name under QRY_XML_NAME_TAG.
                XmlElement qbXML = QbXmlUtils.PrepareXmlEnvelope(doc, QBSessionManager.MaxVersion);
                XmlElement query = doc.CreateElement(EntityType.Terms.ToString() + QRY_RQ);
                query.AppendChild(XmlHelper.CreateXmlElement(doc, QRY_XML_NAME_TAG, builderContext.Name));
                qbXML.AppendChild(query);

                string responseXml = null;
                // Any failure of the read call is logged and swallowed; responseXml then stays
                // null and is still passed to the tag parser below.
                try
                {
                    responseXml = QBReadService.ProcessQuery(doc.OuterXml);
                }
                catch (Exception e)
                {
                    LOG.Error("Error processing query response", e, builderContext.Name);
                }
                idKeyPair = QbXmlUtils.ProcessResponseForTag(responseXml, LIST_ID_TAG);
                // A found id is inserted into the database with the name used for both name
                // values, so it is stored for later lookups of this name.
                if (!string.IsNullOrEmpty(idKeyPair))
                {
                    entityId = idKeyPair;
                    DBHelper.Insert(new GenericEntityDetail(entityId, EntityType.Terms.ToString(), builderContext.Name, builderContext.Name, null));
                }
                return entityId;
            }
        }

        /// <summary>
        /// This methods sends call to Add terms using Terms Add QBXML.
        /// </summary>
        /// <param name="job">ImportJob</param>
        /// <param name="builderContext">BuilderContext</param>
        /// <returns>String - EntityId of newly added Terms</returns>
        private static string CreateEntity(ImportJob job, BuilderContext builderContext)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement qbXML = QbXmlUtils.PrepareXmlEnvelope(doc, QBSessionManager.MaxVersion);
            var addRq = doc.CreateElement(EntityType.Terms.ToString() + ADD_RQ);
            var terms = doc.CreateElement(EntityType.Terms.ToString() + ADD);
            // The name passes through BuilderUtils.ParseString with the Terms name length from
            // EntityMetaData before it is written into the add request.
            var name = BuilderUtils.ParseString(builderContext.Name, EntityMetaData.NameLength(EntityType.Terms));
            terms.AppendChild(XmlHelper.CreateXmlElement(doc, "Name", name));
            addRq.AppendChild(terms);
            qbXML.AppendChild(addRq);

            string entityId = null;
            string responseXml = null;
            // Only QBException is caught and logged; any other exception from the upsert
            // propagates to the caller.
            try
            {
                responseXml = QBUpsertService.UpsertRecords(null, doc);
            }
            catch (QBException e)
            {
                LOG.Error("Error processing terms[{0}] for {1}", e, builderContext.Name, builderContext.TxnNumber);
            }
            // The status attribute is read from the Terms add response element.
            string status = QbXmlUtils.ProcessResponseForTagAttribute(responseXml, EntityType.Terms.ToString() + ADD_RS, RQUEST_STATUS);
            if (status == RQUEST_STATUS_VALUE_SUCCESS || status == RQUEST_STATUS_VALUE_EXISTING)
            {
                // Only a success status yields an id: the ListID is read, recorded in the job's
                // execution dictionary under the transaction number, and stored in the database.
                // For the existing status, entityId stays null, so GetField then adds the
                // not-in-system warning.
                if (status != RQUEST_STATUS_VALUE_EXISTING)
                {
                    entityId = QbXmlUtils.ProcessResponseForTag(responseXml, LIST_ID_TAG);
                    job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(EntityType.Terms, entityId));
                    DBHelper.Insert(new GenericEntityDetail(entityId, EntityType.Terms.ToString(), builderContext.Name, builderContext.Name, null));
                }
            }
            return entityId;
        }

        private static string FetchEntityKey(BuilderContext builderContext)
        {
            var paymentTerms = builderContext.Name.Replace(SPACE, EMPTY);
            return EntityType.Terms.ToString() + paymentTerms;
        }
    }
}
