/*
 * Resolves a vendor-type name from the builder context to a list id. It first looks the name up by
 * full name, creates the entity when the lookup finds nothing, and records a warning when neither
 * step gives an id.
 */
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.Field
{
    internal class FieldVendorTypeBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldVendorTypeBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity fieldRefEntity = new FieldRefEntity();
            // An empty name returns an entity with no ListID and adds no warning.
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listId = string.Empty;
                EntityType entityType = EntityType.VendorType;
                listId = FieldEntityRefBuilder.FetchEntity(job, builderContext, entityType, LookUpStrategy.FULL_NAME);
                // Creation is tried only when the lookup returns null or an empty id.
                if (string.IsNullOrEmpty(listId))
                    listId = FieldEntityRefBuilder.CreateEntity(job, builderContext, entityType);
                fieldRefEntity.ListID = listId;
                // Warning 90542 does not stop the row. The field is simply returned without an id.
                if (string.IsNullOrEmpty(listId))
                {
                    string message = string.Format(ImportService.Helper.ErrorConstants.errors["90542"], "Vendor Typ3e", builderContext.Name);
                    builderContext.CreateAndAddWarning("90542", message, "Vendor Typ3e");
                }
            }
            return fieldRefEntity;
        }
    }
}
