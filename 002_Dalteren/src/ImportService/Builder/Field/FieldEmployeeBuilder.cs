/*
 * Resolves an employee name with the job's employee lookup strategy. On an empty or unresolved
 * name it adds an error, yet it still returns the non-null reference with no ListID.
 */
using System.Xml.Serialization;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field {
    class FieldEmployeeBuilder : FieldEntityRefBuilder {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldEmployeeBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext) {
            FieldRefEntity field = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name)) {
                LookUpStrategy lookUpStrategy = job.JobContext.ImportSetting.EmployeeLookUpStrategy;
                string listID = FetchEntity(job, builderContext, EntityType.Employee, lookUpStrategy);
                // Creation needs AutoCreateEmployee and the FULL_NAME strategy; under any other
                // strategy an unmatched name always ends in the error below.
                if (string.IsNullOrEmpty(listID) && job.JobContext.ImportSetting.AutoCreateEmployee && lookUpStrategy == LookUpStrategy.FULL_NAME) listID = CreateEntity(job, builderContext, EntityType.Employee);
                field.ListID = listID;
            }
            if (string.IsNullOrEmpty(builderContext.Name) || string.IsNullOrEmpty(field.ListID)) {
                string errKey = string.IsNullOrEmpty(builderContext.Name) ? "e89b268185eeb76405b1b1677ba5896e" : "890595bea5e4b3d4baadca832d052543";
                // The message comes straight from ErrorConstants, not through
                // ErrorTranslatorHelper as in the account builder.
                builderContext.CreateAndAddError(errKey, ErrorConstants.errors[errKey], builderContext.FieldName, false);
            }
            return field;
        }
    }
}
