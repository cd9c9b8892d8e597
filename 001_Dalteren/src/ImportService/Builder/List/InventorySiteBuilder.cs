/*
 * Builds one inventory site record for import from the first mapped row. The site is looked up by
 * name; under UPDATE_IF_DUPLICATE, a failed name lookup falls back to a lookup by Id. A found site
 * is deserialized and updated in place, and otherwise a new one is created. For one source system,
 * the parent site is folded into the name before the lookup. An empty name is recorded as an
 * error, but the lookups still run, and the error stops the row as an ImportException only after
 * all fields are assigned.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace ImportService.Builder.List
{
	internal class InventorySiteBuilder : PRIVERIOBuilder
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(InventorySiteBuilder));

		/// <summary>
		/// Returns the site or throws ImportInterruptedException, DuplicateEntityException or
		/// ImportException. Only the first entity in the list is read.
		/// </summary>
		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
		{
			if (job.IsStopped)
			{
				throw new ImportInterruptedException();
			}
			InventorySiteEntity inventorySiteEntity = (InventorySiteEntity)priverioEntities[0];
			LOG.Debug("Creating PRIVERIO for: name:{0} row:{1} msgId:{2}", inventorySiteEntity.Name, inventorySiteEntity.RowNumber, messageId);
			Dalteren.PRIVERIO.InventorySite inventorySite = null;
			BuilderContext builderContext = new BuilderContext(inventorySiteEntity.RowNumber)
			{
				LineNumber = inventorySiteEntity.RowNumber
			};
			if (string.IsNullOrEmpty(inventorySiteEntity.Name))
			{
				builderContext.CreateAndAddError("INVENTORYSITENAME_EMPTY", ErrorConstants.errors["INVENTORYSITENAME_EMPTY"], "Name", true);
				LOG.Debug("Validation NameEmpty failed for: row:{0} ", inventorySiteEntity.RowNumber);
			}
			// This applies only when both parts are non-empty. For example, ParentSite "Main" and
			// Name "Bay 1" give "Main : Bay 1". ParentSite is then cleared, so the parent lookup
			// below receives an empty value.
			if (job.JobContext.SourceSystem == "Sage300CRE" && !string.IsNullOrEmpty(inventorySiteEntity.ParentSite) && !string.IsNullOrEmpty(inventorySiteEntity.Name))
			{
				inventorySiteEntity.Name = $"{inventorySiteEntity.ParentSite} : {inventorySiteEntity.Name}";
				inventorySiteEntity.ParentSite = string.Empty;
			}
			builderContext.Init(inventorySiteEntity.Name);
			string entityResponse = Field.FieldEntityRefBuilder.FetchEntityFromQuickBooks(builderContext, EntityType.InventorySite);
			string entityRet = QbXmlUtils.ProcessResponseForTag(entityResponse, "InventorySiteRet");
			// With UPDATE_IF_DUPLICATE, a failed lookup by name falls back to a lookup by the entity's Id.
			if (job.JobContext.ImportSetting.ListInsertStrategy == ListInsertStrategy.UPDATE_IF_DUPLICATE && string.IsNullOrEmpty(entityRet))
			{
				entityResponse = PRIVERIOBuilder.FindListById("InventorySiteQueryRq", inventorySiteEntity.Id);
				entityRet = QbXmlUtils.ProcessResponseForTag(entityResponse, "InventorySiteRet");
			}
			if (!string.IsNullOrEmpty(entityRet))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.InventorySite));
				// Reads from entityResponse, which holds the Id lookup's response when the
				// fallback ran.
				XmlReader xmlReader = QbXmlUtils.GetXMLReader(entityResponse, "InventorySiteRet");
				inventorySite = ((xmlReader != null) ? ((Dalteren.PRIVERIO.InventorySite)serializer.Deserialize(xmlReader.ReadSubtree())) : null);
				if (inventorySite != null)
				{
					builderContext.ImportType = "FETCH_FROM_ACCPAC";
					LOG.Debug("Fetched From Accpac for: name:{0} row:{1} ", inventorySiteEntity.Name, inventorySiteEntity.RowNumber);
				}
			}
			// Null is passed here when no existing site was found.
			if (PRIVERIOBuilder.CheckAndAlertDuplicateList(job.JobContext, inventorySite))
			{
				LOG.Debug("Skipping Duplicate List from duplicate records in source for: row:{0} ", inventorySiteEntity.RowNumber);
				throw new DuplicateEntityException();
			}
			inventorySite = (inventorySite ?? new Dalteren.PRIVERIO.InventorySite());
			inventorySite.RequestId = AddToRequestMap(job, priverioEntities, messageId);
			// Fields are assigned without checks, replacing any values on a fetched site,
			// including with empty input.
			inventorySite.Name = inventorySiteEntity.Name;
			inventorySite.ParentSite = Field.FieldInventorySiteBuilder.GetField(job, builderContext.Init(inventorySiteEntity.ParentSite));
			inventorySite.Description = inventorySiteEntity.Description;
			inventorySite.Contact = inventorySiteEntity.Contact;
			inventorySite.Phone = inventorySiteEntity.Phone;
			inventorySite.Fax = inventorySiteEntity.Fax;
			inventorySite.Email = inventorySiteEntity.Email;
			inventorySite.SiteAddr = new FieldAddr(inventorySiteEntity.SiteAddressLine1, inventorySiteEntity.SiteAddressLine2, inventorySiteEntity.SiteAddressLine3, inventorySiteEntity.SiteAddressLine4, inventorySiteEntity.SiteAddressLine5, inventorySiteEntity.SiteAddressLineCity, inventorySiteEntity.SiteAddressLineState, inventorySiteEntity.SiteAddressLineCountry, inventorySiteEntity.SiteAddressLinePostalCode);
			List<ErrorMessage> warnings;
			// Warnings reach the entity even if the row then fails on errors.
			if (builderContext.Warnings?.Count > 0)
			{
				warnings = ((inventorySiteEntity.Warnings != null) ? inventorySiteEntity.Warnings : (inventorySiteEntity.Warnings = new List<ErrorMessage>()));
				warnings.AddRange(builderContext.Warnings);
			}
			if (builderContext.ExecutionErrors?.Count > 0)
			{
				LOG.Debug("Skipping List for: row:{0} with Data Errors  errors:{1}", inventorySiteEntity.RowNumber, builderContext.ExecutionErrors?.Count);
				throw new ImportException(builderContext.ExecutionErrors);
			}
			LOG.Debug("Returning PRIVERIO for: row:{0} ", inventorySiteEntity.RowNumber);
			return inventorySite;
		}
	}
}
