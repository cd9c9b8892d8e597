/*
 * Turns the first row entity of an import group into an InventorySite. An empty name is recorded
 * as an error, and for a Sage 50 source the parent and name are folded into one full name. The
 * builder then finds an existing site by name, or by the row's Id when the CHECK_LIST_ID strategy
 * is set and the name finds nothing. Duplicates are rejected, a found site is updated in place,
 * and otherwise a new one is filled from the row. Errors collected in BuilderContext are thrown
 * together at the end.
 */
namespace ImportService.Builder.List
{
    using ImportService.Builder.Field;
    using ImportService.PRIVERIO;
    using ImportService.Helper;
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using Dalteren.Mapping;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// InventorySiteBuilder
    /// </summary>
    internal class InventorySiteBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(InventorySiteBuilder));

        /// <summary>
        /// GetQBEntity
        /// </summary>
        /// <param name="job"></param>
        /// <param name="messageId"></param>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            InventorySiteEntity entity = (InventorySiteEntity)priverioEntities[0];
            LOG.Debug(MessageResource.NextValue, entity.Name, entity.RowNumber, messageId);
            InventorySite inventorySite = null;
            BuilderContext builderContext = new BuilderContext(entity.RowNumber, false);
            builderContext.LineNumber = entity.RowNumber;
            if (string.IsNullOrEmpty(entity.Name))
            {
                // Recorded rather than thrown, so the rest of the row is still built and checked;
                // the ImportException near the end reports this error with any others.
                builderContext.CreateAndAddError(ErrorConstants.ERR_NAME_EMPTY_CONSTANT, ErrorConstants.errors[ErrorConstants.ERR_NAME_EMPTY_CONSTANT], PriverioConstants.PRIVERIO_SEVERITY_ERROR, true);
                LOG.Debug(MessageResource.EmptyField, entity.RowNumber);
            }

            if (job.JobContext.SourceSystem == ApplicationConstants.SYSTEM_SAGE50 && !string.IsNullOrEmpty(entity.ParentSite) && !string.IsNullOrEmpty(entity.Name))
            {
                // The name becomes the parent and site joined by FQN_FORMAT. Clearing ParentSite
                // means the parent lookup further down receives an empty value.
                entity.Name = string.Format(FQN_FORMAT, entity.ParentSite, entity.Name);
                entity.ParentSite = string.Empty;
            }

            builderContext.Init(entity.Name, null, string.Empty, false);
            string entityResponse = FieldEntityRefBuilder.FetchEntityFromQuickBooks(builderContext, EntityType.InventorySite);
            string listId = QbXmlUtils.ProcessResponseForTag(entityResponse, TAG_ListID);
            // The Id fallback runs only under CHECK_LIST_ID and only when the name lookup returned
            // no ListID.
            if (((ListInsertStrategy) job.JobContext.ImportSetting.ListInsertStrategy) == ListInsertStrategy.CHECK_LIST_ID && string.IsNullOrEmpty(listId))
            {
                entityResponse = FindListById(TAG_InventorySiteQueryRq, entity.Id);
                listId = QbXmlUtils.ProcessResponseForTag(entityResponse, TAG_ListID);
            }

            if (!string.IsNullOrEmpty(listId))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(InventorySite));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(entityResponse, TAG_InventorySite);
                // A missing reader leaves inventorySite null, so a new site is created below.
                inventorySite = (xmlReader != null) ? (InventorySite)xmlSerializer.Deserialize(xmlReader.ReadSubtree()) : null;
                if (inventorySite != null)
                {
                    builderContext.ImportType = PriverioConstants.PRIVERIO_IMPORT_TYPE_UPDATE; ;
                    LOG.Debug(MessageResource.FoundList, entity.Name, entity.RowNumber);
                }
            }

            // Called before AddToRequestMap, so a skipped duplicate never gets a request entry.
            if (CheckAndAlertDuplicateList(job.JobContext, inventorySite))
            {
                LOG.Debug(MessageResource.DuplicateIgnore, entity.RowNumber);
                throw new DuplicateEntityException();
            }

            inventorySite = (inventorySite == null) ? new InventorySite() : inventorySite;
            inventorySite.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            inventorySite.Name = entity.Name;

            // Init replaces the context's value with the parent name before the parent site is
            // resolved.
            inventorySite.ParentSite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(entity.ParentSite, null, string.Empty, false));

            inventorySite.Description = entity.Description;

            inventorySite.Contact = entity.Contact;

            inventorySite.Phone = entity.Phone;

            inventorySite.Fax = entity.Fax;

            inventorySite.Email = entity.Email;

            // Unlike the employee address, all five street lines are passed, followed by city,
            // state, country and postal code.
            inventorySite.SiteAddr = new FieldAddr(
                entity.SiteAddressLine1,
                entity.SiteAddressLine2,
                entity.SiteAddressLine3,
                entity.SiteAddressLine4,
                entity.SiteAddressLine5,
                entity.SiteAddressLineCity,
                entity.SiteAddressLineState,
                entity.SiteAddressLineCountry,
                entity.SiteAddressLinePostalCode);

            // Warnings are copied before the error check, so the entity keeps them even when the
            // row is then rejected.
            if (builderContext.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(MessageResource.CreateListErrors, entity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug(MessageResource.NextValueSuccess, entity.RowNumber);
            return inventorySite;
        }
    }
}
