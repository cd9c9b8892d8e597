using System;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using ImportService.Helper;
using ImportService.PRIVERIO;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// This class is used to process and build UnitOfMeasureSet field element.
    /// </summary>
    class FieldUnitOfMeasureSetBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldUnitOfMeasureSetBuilder));

        /// <summary>
        /// This method returns FieldRefEntity for UnitOfMeasureSet by querying into database with the given name. If not available in database, QBWC will be contacted to query UnitOfMeasureSet.
        /// </summary>
        /// <param name="job">ImportJob - Reference of current ImportJob for querying UnitOfMeasureSet</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to field</param>
        /// <returns>FieldRefEntity - contains UnitOfMeasureSet instance</returns>
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            var field = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // Any lookup failure is logged and swallowed, returning an empty reference with no
                // warning.
                try
                {
                    // Unit of measure sets are only looked up by full name, never created.
                    string listId = FetchEntity(job, builderContext, EntityType.UnitOfMeasureSet, LookUpStrategy.FULL_NAME);
                    field.ListID = listId;
                    if (string.IsNullOrEmpty(listId))
                    {
                        string errorMsg = string.Format(ErrorConstants.errors[IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM], ErrorConstants.ENTITY_NAMES[EntityType.UnitOfMeasureSet], builderContext.Name);
                        builderContext.CreateAndAddWarning(IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM, errorMsg, ErrorConstants.ENTITY_NAMES[EntityType.UnitOfMeasureSet]);
                    }
                }
                catch (Exception e)
                {
                    LOG.Error("Error processing UnitOfMeasureSet", e, null);
                }
            }
            return field;
        }

        /// <summary>
        /// This method returns field including id and refernece to be complete for replacing an entity
        /// </summary>
        /// <param name="job">ImportJob - Reference of current ImportJob for querying job</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to field</param>
        /// <returns>FieldRefEntity - contains instance</returns>
        internal static FieldRefEntity GetCompletField(ImportJob job, BuilderContext builderContext)
        {
            var field = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                try
                {
                    // This variant needs the complete stored entity rather than just its id.
                    var entity = FetchCompleteEntity(job, builderContext, EntityType.UnitOfMeasureSet, LookUpStrategy.FULL_NAME);
                    if (entity != null)
                        field.ListID = entity.ListID;
                    if (entity == null || string.IsNullOrEmpty(entity.ListID))
                    {
                        string errorMsg = string.Format(ErrorConstants.errors[IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM], ErrorConstants.ENTITY_NAMES[EntityType.UnitOfMeasureSet], builderContext.Name);
                        builderContext.CreateAndAddWarning(IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM, errorMsg, ErrorConstants.ENTITY_NAMES[EntityType.UnitOfMeasureSet]);
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged and an empty reference is returned without a warning.
                    LOG.Error("Error processing UnitOfMeasureSet", e, null);
                }
            }
            return field;
        }
    }
}
