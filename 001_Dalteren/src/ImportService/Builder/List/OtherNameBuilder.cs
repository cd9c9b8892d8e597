/*
 * Converts an import row into an OtherName record, reusing the existing record when a query by
 * name finds one. The steps run in a fixed order: stop check, name validation, lookup and
 * deserialization, duplicate rejection, request-map registration, field copy, then warnings and
 * errors. Contact, phone, e-mail, account and note fields are copied straight across, and the
 * address is rebuilt from the row's address columns. Errors gathered in the BuilderContext are
 * thrown together as an ImportException only after all fields are set.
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
    /// <summary>
    /// Builds an other-name record from a single row; only priverioEntities[0] is read for fields,
    /// although all rows go into the request map.
    /// </summary>
    class OtherNameBuilder : PRIVERIOBuilder
    {
      private static JobLogger LOG = JobLogger.getLogger(typeof(OtherNameBuilder));

      public static new QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
      {
        if (job.IsStopped)
        {
          throw new ImportInterruptedException();
        }
        var otherNameEntity = (Dalteren.Mapping.OtherNameEntity)priverioEntities[0];
        LOG.Debug("Build Other Name {0} for line {1} with message ID '{2}'.", otherNameEntity.Name, otherNameEntity.RowNumber, messageId);
        OtherName currentEntity = null;

        var builderContext = new BuilderContext(otherNameEntity.RowNumber, false)
        {
          LineNumber = otherNameEntity.RowNumber
        };

        // Recording the missing name does not stop the method; the lookup and field copy still
        // happen, and the error only takes effect through ExecutionErrors at the end.
        if(string.IsNullOrEmpty(otherNameEntity.Name))
        {
          builderContext.CreateAndAddError(ErrorConstants.NAME_FLD, ErrorConstants.errors[ErrorConstants.NAME_FLD], ErrorConstants.ERR_TYPE_ERROR, true);
          LOG.Debug("Required fields are missing for line: {0}", otherNameEntity.RowNumber);
        }
        builderContext.Init(otherNameEntity.Name);
        string querystr = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.OtherName);

        // An empty response body for the query tag means no match. currentEntity then stays null,
        // and a new OtherName is created further down.
        if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(querystr, "OtherNameQueryRs")))
        {

          var serializer =
                new XmlSerializer(typeof(OtherName));
          XmlReader reader = QbXmlUtils.GetXMLReader(querystr, "OtherNameRet");
          currentEntity = reader != null ? (OtherName)serializer.Deserialize(reader.ReadSubtree()) : null;
          if (currentEntity != null)
          {
            builderContext.ImportType = ImportTypeConstants.ExistingEntity;
            LOG.Debug("Other Name {0} for line {1} has an existing entity.", otherNameEntity.Name, otherNameEntity.RowNumber);
          }
        }
        
        // Check if we are not overriding entity and raise appropriate error
        if (CheckAndAlertDuplicateList(job.JobContext, currentEntity))
        {
          LOG.Debug("No Change update required for line: {0}", otherNameEntity.RowNumber);
          // Throwing here leaves the request map untouched for this row, because AddToRequestMap
          // is only reached afterwards.
          throw new DuplicateEntityException();
        }

        currentEntity = currentEntity ?? new OtherName();
        currentEntity.RequestId = AddToRequestMap(job, priverioEntities, messageId);

        // Each assignment overwrites whatever the fetched record held, so a blank cell in the row
        // replaces the stored value on the object rather than keeping it.
        currentEntity.Name = otherNameEntity.Name;
        currentEntity.CompanyName = otherNameEntity.CompanyName;
        currentEntity.Salutation = otherNameEntity.Salutation;
        currentEntity.FirstName = otherNameEntity.FirstName;
        currentEntity.MiddleName = otherNameEntity.MiddleName;
        currentEntity.LastName = otherNameEntity.LastName;
        // A new FieldAddr replaces any existing address as a whole. The row supplies three address
        // lines, and null is passed in the slot between them and the city.
        FieldAddr field = new FieldAddr(otherNameEntity.AddressLine1, otherNameEntity.AddressLine2, otherNameEntity.AddressLine3, null, otherNameEntity.AddressCity, otherNameEntity.AddressState, otherNameEntity.AddressCountry, otherNameEntity.AddressPostalCode);
        currentEntity.Address = field;
        currentEntity.Phone = otherNameEntity.Phone; 
        currentEntity.AltPhone = otherNameEntity.AltPhone; 
        currentEntity.Fax = otherNameEntity.Fax; 
        currentEntity.Email = otherNameEntity.Email; 
        currentEntity.Contact = otherNameEntity.Contact; 
        currentEntity.AltContact = otherNameEntity.AltContact; 
        currentEntity.AccountNumber = otherNameEntity.AccountNumber; 
        currentEntity.Notes = otherNameEntity.Notes; 

        // Warnings are attached to the row entity itself, whose list is created on first use, so
        // they survive even when no error is thrown.
        if (builderContext.Warnings?.Count > 0)
            (otherNameEntity.Warnings ?? (otherNameEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);

        if (builderContext.ExecutionErrors?.Count > 0)
        {
          LOG.Debug("For line: {0}, execution errors: {1}", otherNameEntity.RowNumber, builderContext.ExecutionErrors?.Count);
          throw new ImportException(builderContext.ExecutionErrors);
        }
        
        LOG.Debug("Builder has completed for line: {0}", otherNameEntity.RowNumber);

        return currentEntity;
      }
    }
}
