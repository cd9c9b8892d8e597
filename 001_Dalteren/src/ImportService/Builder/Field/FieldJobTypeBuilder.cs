/*
 * Resolves the job type name held in the builder context to a list reference. It first looks the
 * name up by full name and creates the job type when the lookup finds nothing. GetField always
 * returns a FieldRefEntity, and its ListID stays unset when the name is empty.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Runtime.CompilerServices;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    class FieldJobTypeBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldJobTypeBuilder));

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <returns>The field.</returns>
        /// <param name="builderContext">Builder context.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity jobTypeRef = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listId = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.JobType, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(listId))
                {
                    listId = FieldEntityRefBuilder.CreateEntity(job, builderContext, EntityType.JobType);
                }
                jobTypeRef.ListID = listId;
                // Getting here means both the lookup and the creation came back empty. The row is
                // not rejected: only a warning is attached, and the returned reference carries the
                // empty ListID.
                if (string.IsNullOrEmpty(listId))
                {
                    string message = string.Format(ErrorConstants.errors[StringTable.Get(134016)], StringTable.Get(157764), builderContext.Name);
                    builderContext.CreateAndAddWarning(StringTable.Get(134016), message, StringTable.Get(157764));
                }
            }
            return jobTypeRef;
        }
    }
}
