using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using ImportService.Helper;
using ImportService.PRIVERIO;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// This class is used to process and build Template field element.
    /// </summary>
    class FieldTemplateBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldTemplateBuilder));

        /// <summary>
        /// This method returns FieldRefEntity for Template by querying into database with the given name. If not available in database, QBWC will be contacted to query Template.
        /// </summary>
        /// <param name="job">ImportJob - Reference of current ImportJob for querying Template</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to field</param>
        /// <returns>FieldRefEntity - contains Template instance</returns>
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            var field = new FieldRefEntity();

            // An empty template name leaves the reference empty and raises no warning.
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // Templates are only looked up, never created; lookup is by full name.
                string listId = FetchEntity(job, builderContext, EntityType.Template, LookUpStrategy.FULL_NAME);
                field.ListID = listId;

                // A missing template is a warning, not an error, so the transaction can still be
                // built without it.
                if (string.IsNullOrEmpty(listId))
                {
                    string errorMsg = string.Format(ErrorConstants.errors[IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM], ErrorConstants.ENTITY_NAMES[EntityType.Template], builderContext.Name);
                    builderContext.CreateAndAddWarning(IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM, errorMsg, ErrorConstants.ENTITY_NAMES[EntityType.Template]);
                }
            }
            return field;
        }
    }
}
