/*
 * Reads QuickBooks data by building qbXML request documents, sending them through
 * QBReadService.ProcessQuery and turning OK responses into typed query responses and then QBEntity
 * lists. FetchEntityList pages through every instance of an entity with the qbXML iterator. Each
 * page goes into one shared list that is passed down a chain of recursive IterateAndFetch calls.
 * FetchEntityListByName instead splits a list of identifiers into batches of at most 2500 and
 * queries each batch once. Both paths request ListID, Name and EditSequence plus any
 * caller-supplied fields, while DisplayTxn sends a single transaction query and logs when its
 * status is not OK.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Runtime.CompilerServices;
namespace QBService
{
    /// <summary>
    /// A class containing CRUD operations to QuickBooks for all entity types
    /// </summary>
    public class QBGeneralService
    {
        /// <summary>
        /// Shared by all the static methods here; errors and per-batch debug messages are written
        /// through it.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBGeneralService));
        /// <summary>
        /// To display a single transaction XML.
        /// </summary>
        /// <param name="txnId">txnId</param>
        /// <param name="entity">EntityType</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisplayTxn(string txnId, EntityType entity)
        {
            XmlDocument inputXmlDoc = new XmlDocument();

            // The returned element is the container that every request element must be appended to
            // before OuterXml is sent, and it is built for the session's maximum qbXML version.
            XmlElement qbXMLMsgsRq = QbXmlUtils.PrepareXmlEnvelope(inputXmlDoc, QBSessionManager.MaxVersion);
            
            //Get the txn
            XmlElement ynQueryRq = inputXmlDoc.CreateElement($"TxnQuery{Cstr.RQ}");
            ynQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(inputXmlDoc, "TxnType", entity.ToString()));
            ynQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(inputXmlDoc, "TxnID", txnId));
            qbXMLMsgsRq.AppendChild(ynQueryRq);
            string strTxnVal = QBReadService.ProcessQuery(inputXmlDoc.OuterXml);

            bool hasErrorOccurred = QbXmlUtils.FetchStatusCode(strTxnVal, "TxnQueryRs") != QbXmlUtils.QBXML_ERR_STATUS_CODE_OK;
            if (hasErrorOccurred)
            {
                // No exception object is passed, so this log line carries only the transaction id
                // and the entity type.
                LOG.Error("Error fetching Transaction \"{0}\" of type {1}.", null, txnId, entity.ToString());
            }
        }

        /// <summary>
        /// Fetches the list of all QBEntities of specified type for the current company.
        /// </summary>
        /// <param name="entity">EntityType</param>
        /// <returns>QBEntity List</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<QBEntity> FetchEntityList(EntityType entity, List<string> additionalFields = null)
        {
            //--- Iterate and fetch all entity instances
            var queryResponses = IterateAndFetch(entity, new List<QueryResponse>(), "Start", "", additionalFields);

            //--- Convert into QBEntity list and return
            var qbEntityList = QBQueryResponse.GetQBList(entity, queryResponses);
            return qbEntityList;

        }

        /// <summary>
        /// Sends one page query for the entity and, while QuickBooks reports items remaining, calls
        /// itself with iterator Continue and the returned iteratorID. Each page is added to the
        /// queryResponses list the caller passed in, so the recursive call's return value is not
        /// needed and the outermost return holds every page in order. A non-OK status stops the
        /// chain and keeps the pages already collected. Each page adds one stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<QueryResponse> IterateAndFetch(EntityType entity, List<QueryResponse> queryResponses, string iteratorPosition = "Start", string iteratorId = "", List<string> additionalFields = null)
        {
            XmlDocument xmlDoc = new XmlDocument();
            var qbXMLMsgsRq = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            // Element names come from the enum name, so an entity named X produces XQuery followed
            // by the Cstr.RQ or Cstr.RS suffix, and each EntityType name must match its qbXML
            // element prefix.
            string entityQueryRqStr = entity.ToString() + "Query" + Cstr.RQ;
            string entityQueryRsStr = entity.ToString() + "Query" + Cstr.RS;
            string entityRetStr = entity.ToString() + Cstr.RET;

            XmlElement entityQueryRq = xmlDoc.CreateElement(entityQueryRqStr);

            //# Create `Iterator` and `IteratorID` attributes for the first iteration and returned `IteratorID` in the subsequent iterations.
            if (EntityMetaData.HasIterator(entity))
            {
                // Only entities that EntityMetaData marks as iterable get paging attributes; all
                // others are sent as a single request with no MaxReturned cap.
                entityQueryRq.SetAttribute("iterator", iteratorPosition);
                // The first call sends Start with no ID, and every Continue call must carry the
                // iteratorID returned by the previous page.
                if (iteratorPosition == "Continue")
                {
                    entityQueryRq.SetAttribute("iteratorID", iteratorId);
                }

                // Caps each page at 200 records. With 450 matching records, pages of 200, 200 and
                // 50 come back, reporting remaining counts of 250, 50 and 0.
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "MaxReturned", "200"));
            }

            // These three return elements are always requested, so each entity carries its ID,
            // name and edit sequence. Additional fields only extend this list, and a null list
            // adds nothing.
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", "ListID"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", "Name"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", "EditSequence"));
            if (additionalFields != null)
            {
                additionalFields.ForEach(additionalField =>
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", additionalField));
                });
            }
            if (EntityMetaData.HasOwnerId(entity))
            {
                // Only entities flagged by EntityMetaData.HasOwnerId get an OwnerID element,
                // always with the value 0.
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0"));
            }
            qbXMLMsgsRq.AppendChild(entityQueryRq);


            string resultXMLStr;
            QueryResponse queryResponse = null;

            resultXMLStr = QBReadService.ProcessQuery(xmlDoc.OuterXml);

            // Status is read from the entity's query response element, and only the OK code leads
            // to deserialization and further paging.
            if (QbXmlUtils.FetchStatusCode(resultXMLStr, entityQueryRsStr) == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
            {
                Type responseType = QBQueryResponse.GetResponseType(entity);
                XmlSerializer mySerializer = new XmlSerializer(responseType);
                XmlReader xsr = QbXmlUtils.GetXMLReader(resultXMLStr, entityQueryRsStr);
                // GetResponseType picks the serializer type per entity, and only the subtree that
                // GetXMLReader locates for the response element is deserialized.
                queryResponse = xsr != null ? (QueryResponse)mySerializer.Deserialize(xsr.ReadSubtree()) : null;

                queryResponses.Add(queryResponse);

                //# Retrieve the `Iterator` from the response
                string hasMore = QbXmlUtils.ProcessResponseForTagAttribute(resultXMLStr, entityQueryRsStr, "iteratorRemainingCount");
                // A missing or empty count, or the value 0, ends paging. Any other value, such as
                // 250, triggers one more recursive request.
                if (!string.IsNullOrEmpty(hasMore) && hasMore != "0")
                {
                    iteratorId = QbXmlUtils.ProcessResponseForTagAttribute(resultXMLStr, entityQueryRsStr, "iteratorID");
                    IterateAndFetch(entity, queryResponses, "Continue", iteratorId, additionalFields);
                }
            }
            return queryResponses;

        }

        /// <summary>
        /// Fetches the list of all items of specified type for the current company and filters by the given name.
        /// </summary>
        /// <param name="entity">EntityType</param>
        /// <param name="names">String to filter by</param>
        /// <returns>QBEntity List</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<QBEntity> FetchEntityListByName(EntityType entity, List<string> names, List<string> additionalFields = null)
        {
            //---- Iterate and fetch all entity instances
            List<QueryResponse> queryResponses = new List<QueryResponse>();
            // length counts the names not yet sent and i is the start of the next batch, so 6000
            // names give batches [0,2500), [2500,5000) and [5000,6000). An empty list skips the
            // loop and passes no responses to GetQBList, and a null list throws here.
            int length = names.Count;
            int i = 0;
            while (length > 0)
            {
                var batchSize = length > 2500 ? 2500 : length;
                var batchedNames = names.GetRange(i, batchSize);
                // A failed batch is logged and the exception is rethrown to the caller, as
                // FetchEntityList lets it through, so a partial result is never returned as whole.
                try
                {
                    QueryResponse queryResponse = QueryQuickBooksForNames(entity, batchedNames, additionalFields);
                    if (queryResponse != null)
                    {
                        // Batches whose status was not OK come back null and are skipped, so the
                        // result holds only entities from successful batches.
                        queryResponses.Add(queryResponse);
                    }
                }
                catch (Exception ex)
                {
                    LOG.Error("Error getting {0} entity from quickbooks.", ex, entity.ToString());
                    throw;
                }

                i += batchSize;
                length -= batchSize;
            }

            //--- Convert into QBEntity list and return
            var qbEntityList = QBQueryResponse.GetQBList(entity, queryResponses);
            return qbEntityList;

        }


        /// <summary>
        /// Sends one request for a whole batch, with each value added as a ListID filter alongside
        /// the same return-element list IterateAndFetch uses. No iterator is set, so the batch
        /// comes back in a single response. Returns null when the status is not OK or no reader is
        /// found for the response element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static QueryResponse QueryQuickBooksForNames(EntityType entity, List<string> names, List<string> additionalFields = null)
        {
            LOG.Debug("Getting {0} entity from quickbooks.", entity.ToString());
            XmlDocument xmlDoc = new XmlDocument();
            var qbXMLMsgsRq = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            string entityQueryRqStr = entity.ToString() + "Query" + Cstr.RQ;
            string entityQueryRsStr = entity.ToString() + "Query" + Cstr.RS;
            string entityRetStr = entity.ToString() + Cstr.RET;

            XmlElement entityQueryRq = xmlDoc.CreateElement(entityQueryRqStr);
            string entityType = EntityMetaData.GetEntityType(entity);
            foreach (string name in names)
            {
                // Every entry in names is sent as a ListID, so callers must pass list identifiers
                // whatever the parameter is called.
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ListID", name));
            }
            
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", "ListID"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", "Name"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", "EditSequence"));
            if (additionalFields != null)
            {
                additionalFields.ForEach(additionalField =>
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", additionalField));
                });
            }
            QueryResponse queryResponse = null;
            qbXMLMsgsRq.AppendChild(entityQueryRq);
            // Send or parse failures are logged and rethrown, so the caller sees the exception.
            try
            {
                string resultXMLStr = QBReadService.ProcessQuery(xmlDoc.OuterXml);
                if (QbXmlUtils.FetchStatusCode(resultXMLStr, entityQueryRsStr) == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
                {
                    Type responseType = QBQueryResponse.GetResponseType(entity);
                    XmlSerializer mySerializer = new XmlSerializer(responseType);
                    XmlReader xsr = QbXmlUtils.GetXMLReader(resultXMLStr, entityQueryRsStr);
                    queryResponse = xsr != null ? (QueryResponse)mySerializer.Deserialize(xsr.ReadSubtree()) : null;
                }
            }
            catch (Exception e)
            {
                LOG.Error("Error getting {0} entity by name batch from quickbooks.", e, entity.ToString());
                throw;
            }
            LOG.Debug("Completed batch {0} entity from quickbooks.", entity.ToString());
            return queryResponse;
        }
    }
}
