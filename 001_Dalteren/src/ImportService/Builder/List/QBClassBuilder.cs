/*
 * Builds a class record from the first import row, looking up an existing class by name and
 * updating it when found. Before the lookup, rows from a Xero source have their parent folded into
 * a colon-separated name. The final Name and Parent come from CreateFqnEntity rather than straight
 * from the row, and IsActive is converted from the row's text. CheckOperationSupported runs
 * between the lookup and the duplicate check, a step the other list builders here do not take.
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
    class QBClassBuilder : PRIVERIOBuilder
    {
      private static JobLogger LOG = JobLogger.getLogger(typeof(QBClassBuilder));

      public static new QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
      {
        if (job.IsStopped)
        {
          throw new ImportInterruptedException();
        }
        var classEntity = (Dalteren.Mapping.ClassEntity)priverioEntities[0];
        LOG.Debug("Build QBClass {0} for line {1} with message ID '{2}'.", classEntity.Name, classEntity.RowNumber, messageId);
        QBClass currentEntity = null;

        var builderContext = new BuilderContext(classEntity.RowNumber, false)
        {
          LineNumber = classEntity.RowNumber
        };

        // The missing-name error is only recorded here. It also blocks the Xero join below, since
        // that join needs a non-empty name.
        if(string.IsNullOrEmpty(classEntity.Name))
        {
          builderContext.CreateAndAddError(ErrorConstants.NAME_FLD, ErrorConstants.errors[ErrorConstants.NAME_FLD], ErrorConstants.ERR_TYPE_ERROR, true);
          LOG.Debug("Required fields are missing for line: {0}", classEntity.RowNumber);
        }

        // Example: Parent "Sales" and Name "East" become Name "Sales:East" with an empty Parent.
        // This changes the input row itself, so later readers of classEntity see the joined name.
        // A row with an empty parent or name is left as it is.
        if(job.JobContext.SourceSystem == AccountingSystem.XERO && !string.IsNullOrEmpty(classEntity.Parent) && !string.IsNullOrEmpty(classEntity.Name)){
          classEntity.Name = string.Format("{0}:{1}", classEntity.Parent, classEntity.Name);
          classEntity.Parent = string.Empty;
        }

        builderContext.Init(classEntity.Name);
        string querystr = FieldEntityRefBuilder.FetchEntityByRegex(builderContext, EntityType.Class);

        if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(querystr, "ClassQueryRs")))
        {

          var serializer =
                new XmlSerializer(typeof(QBClass));
          XmlReader reader = QbXmlUtils.GetXMLReader(querystr, "ClassRet");
          currentEntity = reader != null ? (QBClass)serializer.Deserialize(reader.ReadSubtree()) : null;
          if (currentEntity != null)
          {
            builderContext.ImportType = ImportTypeConstants.ExistingEntity;
            LOG.Debug("QBClass {0} for line {1} has an existing entity.", classEntity.Name, classEntity.RowNumber);
          }
        }
        
        // Called after the lookup, so ImportType already shows whether an existing class was
        // found, and before the duplicate check and AddToRequestMap.
        CheckOperationSupported(EntityType.Class, builderContext);

        // Check if we are not overriding entity and raise appropriate error
        if (CheckAndAlertDuplicateList(job.JobContext, currentEntity))
        {
          LOG.Debug("No Change update required for line: {0}", classEntity.RowNumber);
          throw new DuplicateEntityException();
        }

        currentEntity = currentEntity ?? new QBClass();
        // The hierarchy split is taken from the RefField that CreateFqnEntity builds for the
        // possibly colon-joined name. currentEntity's Name and Parent are copied from it instead
        // of from the row.
        RefField fqnEntity = CreateFqnEntity(job, builderContext.Init(classEntity.Name), EntityType.Class);
        currentEntity.RequestId = AddToRequestMap(job, priverioEntities, messageId);

        currentEntity.Name = fqnEntity.Name;
        currentEntity.Parent = fqnEntity.Parent;
        currentEntity.IsActive = EnumConverterHelper.BooleanString(classEntity.IsActive);

        if (builderContext.Warnings?.Count > 0)
            (classEntity.Warnings ?? (classEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);

        // All errors gathered on the context, including a missing name, are thrown together here
        // after the entity has been fully populated.
        if (builderContext.ExecutionErrors?.Count > 0)
        {
          LOG.Debug("For line: {0}, execution errors: {1}", classEntity.RowNumber, builderContext.ExecutionErrors?.Count);
          throw new ImportException(builderContext.ExecutionErrors);
        }
        
        LOG.Debug("Builder has completed for line: {0}", classEntity.RowNumber);

        return currentEntity;
      }
    }
}
