/*
 * Resolves a ship method reference from the context's name. It looks the name up and, if nothing
 * is found, creates a new ship method. A failure to find or create is reported only as a warning.
 */
using Dalteren.PRIVERIO;
using QBService;
using System;

namespace ImportService.Builder.Field
{
    class FieldShipMethodBuilder: FieldEntityRefBuilder
    {

        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(FieldShipMethodBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            // The result is never null. A blank name or a failed create leaves ListID empty, so
            // callers must test ListID rather than the object.
            FieldRefEntity field = new FieldRefEntity();
            if (!String.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FetchEntity(job, builderContext, EntityType.ShipMethod);
                if (String.IsNullOrEmpty(listID))
                {
                    listID = CreateEntity(job, builderContext, EntityType.ShipMethod);
                }
                field.ListID = listID;
                // A blank name skips this block entirely, so it produces neither a lookup nor a
                // warning.
                if (String.IsNullOrEmpty(listID))
                {
                    string errorMessage = String.Format(ImportService.Helper.ErrorConstants.errors[ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE]
                                                    , ImportService.Helper.WarnConstants.warnFieldNames.SHIP_METHOD, builderContext.Name);
                    builderContext.CreateAndAddWarning(ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE, errorMessage, ImportService.Helper.WarnConstants.warnFieldNames.SHIP_METHOD);
                }
            }
            return field;
        }
    }
}
