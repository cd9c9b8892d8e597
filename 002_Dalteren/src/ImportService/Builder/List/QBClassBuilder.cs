/*
 * Builds a class entry from the first row, reusing one found by name or creating a new one. For
 * one source system, a parent column is first joined onto the name, and the joined name is then
 * used for the lookup. Name and parent on the result come from CreateFqnEntity rather than
 * straight from the row. Errors gathered on the BuilderContext are thrown together as an
 * ImportException once warnings are copied. A stopped job or a duplicate ends the build earlier.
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
    class QBClassBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBClassBuilder));

        /// <summary>
       /// This method builds the class entity from the given rows
       /// </summary>
       /// <param name="job">ImportJob job</param>
       /// <param name="priverioEntities">List of ClassEntity</param>
       /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // Only the first row is read. An empty list fails here with an out-of-range error.
            ClassEntity classEntity = (ClassEntity) priverioEntities[0];
            LOG.Debug("Started to build  the class {0} for row {1} in import request {2}", classEntity.Name, classEntity.RowNumber, messageId);
            QBClass objQBClass = null;
            BuilderContext builderContext = new BuilderContext(classEntity.RowNumber) { LineNumber = classEntity.RowNumber };
            //Check if the required input parameters are provided.
            if (string.IsNullOrEmpty(classEntity.Name))
            {
                // The error is recorded and the build continues. The joining step below also skips
                // an empty name, so it never produces a name like "Parent:".
                builderContext.CreateAndAddError(ErrorConstants.CLASS_NAME_MANDATORY_BUT_NOT_PROVIDED, ErrorConstants.errors[ErrorConstants.CLASS_NAME_MANDATORY_BUT_NOT_PROVIDED]);
                LOG.Debug("Add error entity to builder context as mandatory field is not available in row {0}", classEntity.RowNumber);
            }
            // Convert child to FQ name if parent exists and child is not FQ! Like happens in Zoho
            if (job.JobContext.SourceSystem == SourceSystemConstants.ZOHO && !string.IsNullOrEmpty(classEntity.Parent) && !string.IsNullOrEmpty(classEntity.Name))
            {
                // Zoho needs top level parent only
                classEntity.Name = string.Format("{0}:{1}", classEntity.Parent, classEntity.Name);
                // The input entity itself is changed: Parent "Dept" and Name "Sales" become Name
                // "Dept:Sales" and an empty Parent. The lookup below therefore searches for the
                // joined name, and anything reading classEntity later sees the joined name too.
                classEntity.Parent = string.Empty;
            }

            builderContext.Init(classEntity.Name);
            string condition = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.Class);
            string Response = ProcessResponseForTag(condition);
            if (!string.IsNullOrEmpty(Response))
            {
                XmlSerializer objQueryResponse = new XmlSerializer(typeof(QBClass));
                XmlReader xmlReader = GetXMLReader(condition, EntityType.Class);
                // A null reader or an empty result leaves objQBClass null, so a new class is
                // built. ReadSubtree keeps deserialization to the current element.
                objQBClass = xmlReader != null ? (QBClass)objQueryResponse.Deserialize(xmlReader.ReadSubtree()) : null;
                if (objQBClass != null)
                 {
                    builderContext.ImportType = ImportType.UPDATE;
                    LOG.Debug("Success in query for entity {0} in row {1}. Populate the builder context with the existing entities", classEntity.Name, classEntity.RowNumber);
                 }
            }

            // Runs after the lookup, so the context it receives already holds UPDATE when an
            // existing class was found. It also runs before the duplicate test.
            CheckOperationSupported(EntityType.Class, builderContext);

            // Checked before AddToRequestMap, so a rejected row is not given a RequestId.
            if (CheckAndAlertDuplicateList(job.JobContext, objQBClass))
            {
                LOG.Debug("Query found duplicate and alertDuplicate is true. Not building the object for row {0}", classEntity.RowNumber);
                throw new DuplicateEntityException();
            }

            objQBClass = objQBClass ?? new QBClass();
            // Name and Parent are taken from the returned RefField. The row's Parent column is not
            // copied directly.
            RefField fqEntity = CreateFqnEntity(job, builderContext.Init(classEntity.Name), EntityType.Class);
            objQBClass.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            objQBClass.Name = fqEntity.Name;
            objQBClass.Parent = fqEntity.Parent;
            // IsActive is the only other field set from the row. On update, other stored fields of
            // the found class stay as they were.
            objQBClass.IsActive = EnumConverterHelper.BooleanString(classEntity.IsActive);
            //to add all warnings collected in the current context into the originalDataEntity
            if (builderContext.Warnings?.Count > 0)
                (classEntity.Warnings ?? (classEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);

            // Warnings were already copied onto the row, so they survive this throw. A null error
            // list means no throw.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Errors while executing builder for row {0} . Error Count is {1} ", classEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                //Throws import exception with the errors cumulated while builder runs
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug("Finish building the object for row {0}. No errors present", classEntity.RowNumber);
            return objQBClass;
        }
    }
}
