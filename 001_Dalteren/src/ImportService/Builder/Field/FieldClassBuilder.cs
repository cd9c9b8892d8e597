/*
 * Resolves a class name to a ListID using the lookup strategy in the import settings. If nothing
 * is found and AutoCreateClass is on, it creates the class by its full name. A miss only adds a
 * REF_NOT_FOUND warning, so the row is not stopped, and the returned reference is never null.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using QBService;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    class FieldClassBuilder : FieldEntityRefBuilder
    {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldClassBuilder));
        internal static FieldRefEntity GetField(ImportJob job,ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity classRefEntity = new FieldRefEntity();

            // A blank name returns an empty reference with no ListID and adds no warning.
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listid = FetchEntity(job,builderContext, EntityType.Class, job.JobContext.ImportSetting.ClassLookUpStrategy);
                if (string.IsNullOrEmpty(listid) && job.JobContext.ImportSetting.AutoCreateClass)
                {
                    listid = CreateFqnEntity(job,builderContext, EntityType.Class);
                }
                classRefEntity.ListID = listid;
                if (string.IsNullOrEmpty(listid))
                {
                    string msg = string.Format(ErrorConstants.errors[ErrorList.REF_NOT_FOUND],Fields.CLASS_REF, builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorList.REF_NOT_FOUND, msg, Fields.CLASS_REF);
                }
            }
            return classRefEntity;
        }
    }
}
