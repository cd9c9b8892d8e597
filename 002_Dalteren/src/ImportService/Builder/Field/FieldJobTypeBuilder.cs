using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// Resolves a job type reference by full name, creating the entity when the lookup finds
    /// nothing.
    /// </summary>
    internal class FieldJobTypeBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldJobTypeBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity fieldRefEntity = new FieldRefEntity();
            // An empty name yields a reference with no ListID and no warning.
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string empty = string.Empty;
                EntityType entityType = EntityType.JobType;
                empty = FieldEntityRefBuilder.FetchEntity(job, builderContext, entityType, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(empty))
                    empty = FieldEntityRefBuilder.CreateEntity(job, builderContext, entityType);
                fieldRefEntity.ListID = empty;
                // Both lookup and creation failed; the empty ListID is kept and only a warning is
                // raised.
                if (string.IsNullOrEmpty(empty))
                {
                    string str = string.Format(ImportService.Helper.ErrorConstants.errors["90542"], (object)"Job Typ3e", (object)builderContext.Name);
                    builderContext.CreateAndAddWarning("90542", str, "Job Typ3e");
                }
            }
            return fieldRefEntity;
        }
    }
}
