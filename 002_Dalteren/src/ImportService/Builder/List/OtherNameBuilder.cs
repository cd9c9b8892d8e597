/*
 * Maps one import row onto an "other name" record. The record is either an existing one found by
 * name or a new one. Only the first row's values are read, but the whole list is passed to
 * AddToRequestMap for the RequestId. Problems gathered on the BuilderContext are thrown together
 * as an ImportException once the row's warnings have been copied. A stopped job or a duplicate
 * aborts earlier.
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
    class OtherNameBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(OtherNameBuilder));

        /// <summary>
       /// This method builds the other name entity from the given rows
       /// </summary>
       /// <param name="job">ImportJob job</param>
       /// <param name="priverioEntities">List of OtherNameEntity</param>
       /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // An empty list fails here with an out-of-range error. Any rows after the first are
            // never read for field values.
            OtherNameEntity otherNameEntity = (OtherNameEntity) priverioEntities[0];
            LOG.Debug("Started to build two objects with name {0} for row {1} in import request {2}", otherNameEntity.Name, otherNameEntity.RowNumber, messageId);
            OtherName objOtherName = null;
            BuilderContext builderContext = new BuilderContext(otherNameEntity.RowNumber) { LineNumber = otherNameEntity.RowNumber };
            //Check if the required input parameters are provided.
            if (string.IsNullOrEmpty(otherNameEntity.Name))
            {
                // The error is only recorded, so the lookup and the mapping still run and the
                // error is raised with any others at the end.
                builderContext.CreateAndAddError(ErrorConstants.OTHERNAME_NAME_MANDATORY_BUT_NOT_PROVIDED, ErrorConstants.errors[ErrorConstants.OTHERNAME_NAME_MANDATORY_BUT_NOT_PROVIDED]);
                LOG.Debug("Add error entity to builder context as mandatory field is not available in row {0}", otherNameEntity.RowNumber);
            }
            builderContext.Init(otherNameEntity.Name);
            string condition = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.OtherName);
            // Only a non-empty result leads to deserializing an existing record. Otherwise
            // objOtherName stays null and a new one is created below.
            string Response = ProcessResponseForTag(condition);
            if (!string.IsNullOrEmpty(Response))
            {
                XmlSerializer objQueryResponse = new XmlSerializer(typeof(OtherName));
                XmlReader xmlReader = GetXMLReader(condition, EntityType.OtherName);
                // A null reader counts as no match. ReadSubtree keeps the deserializer to the
                // current element.
                objOtherName = xmlReader != null ? (OtherName)objQueryResponse.Deserialize(xmlReader.ReadSubtree()) : null;
                if (objOtherName != null)
                 {
                    builderContext.ImportType = ImportType.UPDATE;
                    LOG.Debug("Success in query for entity {0} in row {1}. Populate the builder context with the existing entities", otherNameEntity.Name, otherNameEntity.RowNumber);
                 }
            }

            // The duplicate test comes before AddToRequestMap, so a rejected row gets no
            // RequestId.
            if (CheckAndAlertDuplicateList(job.JobContext, objOtherName))
            {
                LOG.Debug("Query found duplicate and alertDuplicate is true. Not building the object for row {0}", otherNameEntity.RowNumber);
                throw new DuplicateEntityException();
            }

            // On update the found record is kept, so fields this method does not set keep their
            // stored values.
            objOtherName = objOtherName ?? new OtherName();
            objOtherName.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            // These assignments are unconditional. On update each field takes the row's value even
            // when that value is null or empty.
            objOtherName.Name = otherNameEntity.Name;
            objOtherName.CompanyName = otherNameEntity.CompanyName;
            objOtherName.Salutation = otherNameEntity.Salutation;
            objOtherName.FirstName = otherNameEntity.FirstName;
            objOtherName.MiddleName = otherNameEntity.MiddleName;
            objOtherName.LastName = otherNameEntity.LastName;
            
            // The fourth argument is passed as null, so only three address lines plus city, state,
            // country and postal code come from the row. The found record's whole address is
            // replaced by this new object.
            FieldAddr address = new FieldAddr(
                otherNameEntity.AddressLine1, otherNameEntity.AddressLine2, otherNameEntity.AddressLine3, null,
                otherNameEntity.AddressCity, otherNameEntity.AddressState, otherNameEntity.AddressCountry, otherNameEntity.AddressPostalCode);
            objOtherName.Address = address;
            
            objOtherName.Phone = otherNameEntity.Phone;
            objOtherName.AltPhone = otherNameEntity.AltPhone;
            objOtherName.Fax = otherNameEntity.Fax;
            objOtherName.Email = otherNameEntity.Email;
            objOtherName.Contact = otherNameEntity.Contact;
            objOtherName.AltContact = otherNameEntity.AltContact;
            objOtherName.AccountNumber = otherNameEntity.AccountNumber;
            objOtherName.Notes = otherNameEntity.Notes;
            //to add all warnings collected in the current context into the originalDataEntity
            if (builderContext.Warnings?.Count > 0)
                (otherNameEntity.Warnings ?? (otherNameEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);

            // A null ExecutionErrors makes the comparison false, so no exception is thrown and the
            // record is returned.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Errors while executing builder for row {0} . Error Count is {1} ", otherNameEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                //Throws import exception with the errors cumulated while builder runs
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug("Finish building the object for row {0}. No errors present", otherNameEntity.RowNumber);
            return objOtherName;
        }
    }
}
