/*
 * Resolves a terms name to a ListID, trying the local entity store first, then a QuickBooks query
 * by full name, then creating standard terms. Any id found by the query or produced by creation is
 * inserted into the local store, so later rows with the same name are answered from the store. A
 * creation is also recorded in the job's execution dictionary under the transaction number. Query
 * and create failures are logged rather than thrown.
 */
namespace ImportService.Builder.Field
{
    using Dalteren.Common;
    using System;
    using System.Xml;
    using ImportService.PRIVERIO;
    using Dalteren.PRIVERIO;

    using Helper = ImportService.Helper;

    /// <summary>
    /// Field Terms Builder
    /// </summary>
    internal class FieldTermsBuilder
    {
        #region private members

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldTermsBuilder));

        #endregion

        #region built in function

        /// <summary>
        /// Builds field Terms
        /// </summary>
        /// <param name="job">Import Job</param>
        /// <param name="builderContext">Builder Context</param>
        /// <returns></returns>
        internal static Dalteren.PRIVERIO.FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            // Resolution order is: local DB, then a TermsQueryRq by name, then a StandardTermsAddRq. A
            // warning is raised only when all three yield no id.
            Dalteren.PRIVERIO.FieldRefEntity fieldRefEntity = new Dalteren.PRIVERIO.FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // An empty string or null from the fetch both count as not found, so creation is
                // attempted.
                string termsId = FetchEntity(job, builderContext);
                if (string.IsNullOrEmpty(termsId))
                {
                    termsId = CreateEntity(job, builderContext);
                }
                fieldRefEntity.ListID = termsId;
                if (string.IsNullOrEmpty(termsId))
                {
                    string termsWarningDescription = string.Format(Helper.ErrorConstants.errors[WarningId.W69006_FailedToFetchWarning], DebugMessage.D84999_TERM_REF, builderContext.Name);
                    builderContext.CreateAndAddWarning(WarningId.W69006_FailedToFetchWarning, termsWarningDescription, DebugMessage.D84999_TERM_REF);
                }
            }
            return fieldRefEntity;
        }


        /// <summary>
        /// Fetch Terms from DB-IIF
        /// </summary>
        /// <param name="job">Import Job</param>
        /// <param name="builderContext">BuilderContext</param>
        /// <returns>ListID</returns>
        private static string FetchEntity(ImportJob job, BuilderContext builderContext)
        {
            // DBHelper.FetchEntity receives the whole context, so the entity type must be set on
            // it before the call.
            builderContext.EntityType = Dalteren.PRIVERIO.EntityType.Terms.ToString();
            GenericEntityDetail entityDetail = Helper.DBHelper.FetchEntity(builderContext, LookUpStrategy.FULL_NAME);

            // A stored row with an empty ListID is treated as a miss and falls through to the live
            // query.
            if (entityDetail != null && !string.IsNullOrEmpty(entityDetail.ListID))
            {
                return entityDetail.ListID;
            }
            string listId = "";

            XmlDocument doc = new XmlDocument();
            // The request envelope uses the session's maximum supported qbXML version.
            XmlElement requestEnvelope = QbXmlUtils.PrepareXmlEnvelope(doc, QBService.QBSessionManager.MaxVersion);
            XmlElement queryNode = doc.CreateElement(QBTypeRqType.TermsQueryRq);
            queryNode.AppendChild(Helper.XmlHelper.CreateXmlElement(doc, "FullName", builderContext.Name));
            requestEnvelope.AppendChild(queryNode);
            string responseStr = null;
            try
            {
                // Any exception is logged and swallowed, which leaves responseStr null.
                responseStr = QBService.QBReadService.ProcessQuery(doc.OuterXml);
            }
            catch (Exception ex)
            {
                LOG.Error(DebugMessage.D84998_FETCH_EXCEPTION, ex, builderContext.Name);
            }

            string queryTxnID = QbXmlUtils.ProcessResponseForTag(responseStr, QBConst.ListID);

            if (!string.IsNullOrEmpty(queryTxnID))
            {
                listId = queryTxnID;

                // The name is stored in both name fields of the cache row.
                Helper.DBHelper.Insert(new GenericEntityDetail(listId, Dalteren.PRIVERIO.EntityType.Terms.ToString(), builderContext.Name, builderContext.Name, null));
            }
            return listId;
        }

        /// <summary>
        /// Create Terms in QB
        /// </summary>
        /// <param name="job">Import Job</param>
        /// <param name="builderContext">BuilderContext</param>
        /// <returns>ListID</returns>
        private static string CreateEntity(ImportJob job, BuilderContext builderContext)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement requestEnvelope = QbXmlUtils.PrepareXmlEnvelope(doc, QBService.QBSessionManager.MaxVersion);
            XmlElement addRq = doc.CreateElement("StandardTermsAddRq");
            XmlElement termsAdd = doc.CreateElement("StandardTermsAdd");
            // The name sent to QuickBooks is cut to the Terms name length, but the cache row below
            // stores the untruncated name, so a later lookup by the original name finds it.
            string truncatedName = Helper.BuilderUtils.ParseString(builderContext.Name, EntityMetaData.NameLength(EntityType.Terms));
            termsAdd.AppendChild(Helper.XmlHelper.CreateXmlElement(doc, QBConst.NAME, truncatedName));

            addRq.AppendChild(termsAdd);
            requestEnvelope.AppendChild(addRq);
            string listId = null;
            string responseStr = null;
            try
            {
                // Only QBException is caught here; other exceptions propagate to GetField's
                // caller.
                responseStr = QBService.QBUpsertService.UpsertRecords(null, doc);
            }
            catch (QBService.QBException ex)
            {
                LOG.Error(DebugMessage.D84997_INSERT_EXCEPTION, ex, builderContext.Name, builderContext.TxnNumber);
            }

            // The outcome is judged from the statusSeverity attribute of StandardTermsAddRs.
            string statusSeverity = QbXmlUtils.ProcessResponseForTagAttribute(responseStr, "StandardTermsAddRs", QbXmlConst.STATUS_SEVERITY);

            if (statusSeverity == QbXmlConst.OK || statusSeverity == QbXmlConst.WARN)
            {
                // Warn passes the outer check but is excluded here, so only OK yields an id. On
                // Warn, listId stays null and GetField raises its warning.
                if (statusSeverity != QbXmlConst.WARN)
                {
                    listId = QbXmlUtils.ProcessResponseForTag(responseStr, QBConst.ListID);

                    // Creation is recorded against the transaction number before the id is cached.
                    job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(EntityType.Terms, listId));
                    Helper.DBHelper.Insert(new GenericEntityDetail(listId, Dalteren.PRIVERIO.EntityType.Terms.ToString(), builderContext.Name, builderContext.Name, null));
                }
            }
            return listId;
        }

        /// <summary>
        /// Fetch EntityKey for DB in IIF
        /// </summary>
        /// <param name="builderContext">Builder context</param>
        /// <returns>EntityKey in DB</returns>
        private static string FetchEntityKey(BuilderContext builderContext)
        {
            // Builds a store key by removing hyphens and adding the IIF_TERMS prefix; for example,
            // "Net-30" becomes IIF_TERMS + "Net30". A null Name throws here.
            string cleanName = builderContext.Name.Replace("-", string.Empty);
            string entityKey = QbXmlConst.IIF_TERMS + cleanName;
            return entityKey;
        }

        #endregion
    }
}
