/*
 * Builds qbXML query requests for an entity type, sends each through QBReadService.ProcessQuery,
 * and turns the responses with an OK status into QBEntity lists via QBQueryResponse.GetQBList.
 * FetchEntityList pages through results: IterateAndFetch recurses with iterator "Continue" while
 * the response reports items remaining, adding each page to one shared list. FetchEntityListByName
 * instead splits the names into batches of up to 2500 and sends one request per batch. Every
 * request is a fresh XmlDocument wrapped in an envelope at QBSessionManager.MaxVersion. Responses
 * are deserialized with an XmlSerializer built for the type GetResponseType picks for the entity.
 */
using Dalteren;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using QBDTService.RequestProcessor;
using System.Xml.Serialization;

namespace QBService
{
    public class QBGeneralService
    {
        /// <summary>
        /// Shared by all the static methods below; it receives errors and debug traces.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBGeneralService));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisplayTxn(string txnId, EntityType entity)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement refInst = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            XmlElement queryRq = xmlDoc.CreateElement("QueryRq");
            queryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "RequestID", entity.ToString()));
            queryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "TxnID", txnId));
            refInst.AppendChild(queryRq);

            // The raw response comes back as a string; when no session ticket exists, ProcessQuery
            // sends nothing and returns an empty string.
            string qbogXml = QBReadService.ProcessQuery(xmlDoc.OuterXml);

            string statusCode = QbXmlUtils.FetchStatusCode(qbogXml, "QueryRs");

            // A status other than OK is only logged. Nothing is returned or thrown either way, and
            // the response body is not read further.
            if (statusCode != QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
            {
                LOG.Error("Cannot find the tranction with txn Id: {0}, entity type: {1}", null,
                    new object[] { txnId, entity.ToString() });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<QBEntity> FetchEntityList(EntityType entity, List<string> additionalFields = null)
        {
            // Paging begins at "Start" with an empty iterator id. The list passed in is filled in
            // place by every recursive call, so it holds all pages when this returns.
            List<QueryResponse> queryResponses =
                IterateAndFetch(entity, new List<QueryResponse>(), "Start", "", additionalFields);
            List<QBEntity> qbEntityList = QBQueryResponse.GetQBList(entity, queryResponses);
            return qbEntityList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<QueryResponse> IterateAndFetch(EntityType entity, List<QueryResponse> queryResponses,
            string iteratorPosition = "Start", string iteratorId = "", List<string> additionalFields = null)
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlElement refInst = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            // Tag names come from the enum name, so an entity value named X sends XQueryRq and
            // reads the status from XQueryRs.
            string queryRqTag = entity.ToString() + "QueryRq";
            string queryRsTag = entity.ToString() + "QueryRs";

            XmlElement entityQueryRq = xmlDoc.CreateElement(queryRqTag);
            // Only entities marked as having an iterator get the iterator attribute and a page
            // size of 500. Other entities are answered in a single response with no continuation.
            if (EntityMetaData.HasIterator(entity))
            {
                entityQueryRq.SetAttribute("iterator", iteratorPosition);
                // The iteratorID from the previous response is sent only on continuation requests;
                // "Start" requests carry none.
                if (iteratorPosition == "Continue")
                {
                    entityQueryRq.SetAttribute("iteratorID", iteratorId);
                }

                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "MaxReturned", "500"));
            }
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "FullName"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "1"));
            // Each extra field becomes one more OwnerID element after the three fixed ones. A null
            // list adds nothing.
            additionalFields?.ForEach(additionalField =>
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", additionalField)));
            if (EntityMetaData.HasOwnerId(entity))
            {
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0"));
            }

            refInst.AppendChild(entityQueryRq);

            string qbogXml = QBReadService.ProcessQuery(xmlDoc.OuterXml);

            QueryResponse queryResponse = null;
            // A status other than OK ends paging without an error, and the pages gathered so far
            // are returned.
            if (QbXmlUtils.FetchStatusCode(qbogXml, queryRsTag) == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
            {
                Type responseType = QBQueryResponse.GetResponseType(entity);
                XmlSerializer serializer = new XmlSerializer(responseType);
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(qbogXml, queryRsTag);
                // If no reader is found for the response tag, the response is null, and that null
                // is still added to the list.
                queryResponse = xmlReader != null ? (QueryResponse) serializer.Deserialize(xmlReader.ReadSubtree()) : null;

                queryResponses.Add(queryResponse);

                string iteratorRemainingCount = QbXmlUtils.ProcessResponseForTagAttribute(qbogXml, queryRsTag,
                    "iteratorRemainingCount");

                // For example, 1200 records at 500 per page report 700, then 200, then "0"
                // remaining, which gives three requests and three list entries. A missing
                // attribute also stops paging.
                if (!string.IsNullOrEmpty(iteratorRemainingCount) && iteratorRemainingCount != "0")
                {
                    iteratorId = QbXmlUtils.ProcessResponseForTagAttribute(qbogXml, queryRsTag, "iteratorID");
                    // Recursion depth grows by one per page. The return value is ignored because
                    // the shared list has already been filled in place.
                    IterateAndFetch(entity, queryResponses, "Continue", iteratorId, additionalFields);
                }
            }
            return queryResponses;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<QBEntity> FetchEntityListByName(EntityType entity, List<string> names, List<string> additionalFields = null)
        {
            List<QueryResponse> queryResponses = new List<QueryResponse>();
            // A null names list throws here. An empty list skips the loop, so GetQBList receives
            // no responses.
            int namesSize = names.Count;
            int startFor = 0;
            while (namesSize > 0)
            {
                // Batches hold at most 2500 names; for example, 6000 names go out as 2500, 2500
                // and 1000.
                int strLen = namesSize > 2500 ? 2500 : namesSize;
                List<string> cutNames = names.GetRange(startFor, strLen);

                // A failing batch is logged and the error is handed on to the caller, as
                // FetchEntityList does, so no partial list comes back as a success.
                try
                {
                    QueryResponse qbResponse = QueryQuickBooksForNames(entity, cutNames, additionalFields);
                    // A batch whose status was not OK, or that had no readable response, returns
                    // null and is left out.
                    if (qbResponse != null) queryResponses.Add(qbResponse);
                }
                catch (Exception e)
                {
                    LOG.Error("exception when query quick books for {0}: ", e, new object[] { entity.ToString() });
                    throw;
                }
                // Advancing the start index by the batch size keeps the GetRange windows
                // contiguous and non-overlapping.
                startFor += strLen;
                namesSize -= strLen;
            }

            List<QBEntity> qbEntityList = QBQueryResponse.GetQBList(entity, queryResponses);
            return qbEntityList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static QueryResponse QueryQuickBooksForNames(EntityType entity, List<string> names, List<string> additionalFields = null)
        {
            LOG.Debug("START: query quick books for {0}: ", new object[] { entity.ToString() });
            XmlDocument xmlDoc = new XmlDocument();

            XmlElement refInst = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            string queryRqTag = entity.ToString() + "QueryRq";
            string queryRsTag = entity.ToString() + "QueryRs";

            XmlElement entityQueryRq = xmlDoc.CreateElement(queryRqTag);

            string entityName = EntityMetaData.GetEntityType(entity);

            // One FullName element is written per name, so a single request asks for the whole
            // batch at once.
            foreach (string xmlFullName in names)
            {
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", xmlFullName));
            }
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "FullName"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "1"));
            additionalFields?.ForEach(additionalField =>
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", additionalField)));

            // Stays null when the status is not OK or no reader is found; the caller then skips
            // this batch.
            QueryResponse queryResponse = null;

            refInst.AppendChild(entityQueryRq);
            // Errors from ProcessQuery or deserialization are logged and thrown on to the caller.
            try
            {
                // No iterator is set here, so each batch is answered in a single response.
                string qbogXml = QBReadService.ProcessQuery(xmlDoc.OuterXml);

                if (QbXmlUtils.FetchStatusCode(qbogXml, queryRsTag) == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
                {
                    Type responseType = QBQueryResponse.GetResponseType(entity);
                    XmlSerializer serializer = new XmlSerializer(responseType);
                    XmlReader xmlReader = QbXmlUtils.GetXMLReader(qbogXml, queryRsTag);
                    queryResponse = xmlReader != null ? (QueryResponse) serializer.Deserialize(xmlReader.ReadSubtree()) : null;
                }
            }
            catch (Exception e)
            {
                LOG.Error("exception when query quick books for {0}: ", e, new object[] { entity.ToString() });
                throw;
            }

            LOG.Debug("END: query quick books for {0}: ", new object[] { entity.ToString() });

            return queryResponse;
        }
    }
}
