/*
 * Resolves a payroll wage item name to a list ID by a full-name lookup, with no creation, and
 * records an error when the ID is missing.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.PRIVERIO;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    internal class FieldPayrollItemWageBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldPayrollItemWageBuilder));

        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            // Always returns a non-null reference, so callers see a failure only through the error
            // on the context and an empty ListID.
            FieldRefEntity fieldRefEntity = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.PayrollItemWage, LookUpStrategy.FULL_NAME);
                fieldRefEntity.ListID = listID;
            }

            if (string.IsNullOrEmpty(fieldRefEntity.ListID))
            {
                // An empty name gives ERROR_IS_1022 and a name that found nothing gives
                // ERROR_IS_1023, both filed under the field name "Account".
                string errorCode = (string.IsNullOrEmpty(builderContext.Name) ? ErrorConstants.ERROR_IS_1022 : ErrorConstants.ERROR_IS_1023);
                builderContext.CreateAndAddError(errorCode, ErrorConstants.errors[errorCode], "Account");
            }
            return fieldRefEntity;
        }
        
    }
}
