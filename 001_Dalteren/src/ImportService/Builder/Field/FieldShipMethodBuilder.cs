/*
 * Resolves a shipping method name to a list ID, looking it up by full name and creating the ship
 * method when none is found.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    internal class FieldShipMethodBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldShipMethodBuilder));

        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            // Never returns null. For an empty name the reference comes back with no ListID and
            // nothing is recorded.
            FieldRefEntity fieldRefEntity = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.ShipMethod, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(listID))
                {
                    listID = FieldEntityRefBuilder.CreateEntity(job, builderContext, EntityType.ShipMethod);
                }

                fieldRefEntity.ListID = listID;

                // When both lookup and creation fail, only a warning is added, and the reference
                // is still returned with the empty ListID.
                if (string.IsNullOrEmpty(listID))
                {
                    string warningMessage = string.Format(ErrorConstants.errors[ErrorConstants.ERROR_IS_1032], "ShipMethod", builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorConstants.ERROR_IS_1032, warningMessage, "ShipMethod");
                }
            }
            return fieldRefEntity;
        }
    }
}
