/*
 * Resolves a class name to a list reference using the job's configured class lookup strategy, and
 * creates the class when AutoCreateClass is on. An empty name gives an empty reference with no
 * message.
 */
using System.Xml.Serialization;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field {
    class FieldClassBuilder : FieldEntityRefBuilder {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldClassBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext) {
            FieldRefEntity field = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name)) {
                string listID = FetchEntity(job, builderContext, EntityType.Class, job.JobContext.ImportSetting.ClassLookUpStrategy);
                if (string.IsNullOrEmpty(listID) && job.JobContext.ImportSetting.AutoCreateClass) listID = CreateFqnEntity(job, builderContext, EntityType.Class);
                field.ListID = listID;

                // An unresolved class only adds a warning, and the reference is still returned
                // with an empty ListID rather than null.
                if (string.IsNullOrEmpty(listID)) {
                    string errMsg = string.Format(ErrorConstants.errors["23de029eff944bc8d98ca8be98b0d74d"], "Class", builderContext.Name);
                    builderContext.CreateAndAddWarning("23de029eff944bc8d98ca8be98b0d74d", errMsg, "Class");
                }
            }
            return field;
        }
    }
}
