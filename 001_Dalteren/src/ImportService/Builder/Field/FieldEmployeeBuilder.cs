/*
 * Resolves an employee name using the employee lookup strategy from the import settings. It
 * records an error both for a blank name and for a name that cannot be resolved, yet it still
 * returns the reference object rather than null.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using QBService;
using Dalteren.Common;


namespace ImportService.Builder.Field
{
    class FieldEmployeeBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldEmployeeBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity employeeRef = new FieldRefEntity();

            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                LookUpStrategy lookupStrategy = job.JobContext.ImportSetting.EmployeeLookUpStrategy;
                string listid = FetchEntity(job,builderContext, Dalteren.PRIVERIO.EntityType.Employee, lookupStrategy);
                // Creation needs the AutoCreateEmployee setting and the FULL_NAME strategy
                // together; with any other strategy a miss is never created, even with the setting
                // on.
                if (string.IsNullOrEmpty(listid) && job.JobContext.ImportSetting.AutoCreateEmployee
                    && lookupStrategy == LookUpStrategy.FULL_NAME)
                {
                    listid = CreateEntity(job,builderContext, Dalteren.PRIVERIO.EntityType.Employee);
                }
                employeeRef.ListID = listid;
            }

            if (string.IsNullOrEmpty(builderContext.Name) || string.IsNullOrEmpty(employeeRef.ListID))
            {
                // A blank name gives PRIM_STOP and an unresolved name gives REF_NOT_FOUND. The
                // message is the raw template from ErrorConstants, not formatted with the name.
                string error_type = string.IsNullOrEmpty(builderContext.Name) ? ErrorList.PRIM_STOP
                    :ErrorList.REF_NOT_FOUND;
                builderContext.CreateAndAddError(error_type, ErrorConstants.errors[error_type], builderContext.FieldName, false);                
            }

            return employeeRef;
        }


    }
}
