using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using ImportService.Helper;
using ImportService.PRIVERIO;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// This class is used to process and build Vehicle field element.
    /// </summary>
    class FieldVehicleBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCurrencyBuilder));

        /// <summary>
        /// This method returns FieldRefEntity for Vehicle by querying into database with the given name. If not available in database, QBWC will be contacted to query Vehicle.
        /// </summary>
        /// <param name="job">ImportJob - Reference of current ImportJob for querying Vehicle</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to field</param>
        /// <returns>FieldRefEntity - contains Vehicle instance</returns>
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            var field = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listId = FetchEntity(job, builderContext, EntityType.Vehicle, LookUpStrategy.FULL_NAME);
                // A vehicle is created only when lookup fails and the session's maximum qbXML
                // version supports adding vehicles; otherwise it is only warned about.
                if (string.IsNullOrEmpty(listId) && QbXmlSupport.IsAddSupported(EntityType.Vehicle, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                    listId = CreateEntity(job, builderContext, EntityType.Vehicle);
                field.ListID = listId;
                // A missing vehicle is a warning, so the transaction can still proceed.
                if (string.IsNullOrEmpty(listId))
                {
                    string errorMsg = string.Format(ErrorConstants.errors[IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM], ErrorConstants.ENTITY_NAMES[EntityType.Vehicle], builderContext.Name);
                    builderContext.CreateAndAddWarning(IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM, errorMsg, ErrorConstants.ENTITY_NAMES[EntityType.Vehicle]);
                }
            }
            return field;
        }
    }
}
