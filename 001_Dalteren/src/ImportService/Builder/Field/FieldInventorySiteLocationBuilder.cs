/*
 * Resolves an inventory site location by full name. It returns null when no name is given.
 * Otherwise it returns a FieldRefEntity whose FullName is always set and whose ListID is set only
 * when the lookup finds a match.
 */
using System;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field
{
    class FieldInventorySiteLocationBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldInventorySiteLocationBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext, string site)
        {
            FieldRefEntity fieldRefEntity = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                fieldRefEntity = new FieldRefEntity();
                // A bare location name is prefixed with the trimmed site. For example, site " Main
                // " and name "Bin1" give "Main:Bin1". A name that already contains a colon is used
                // as given. The context's Name is overwritten so that the lookup uses the full
                // path.
                if(!string.IsNullOrWhiteSpace(site) && builderContext.Name.IndexOf(':') < 0)
                {
                    fieldRefEntity.FullName = site.Trim() + ":" + builderContext.Name;
                    builderContext.Name = fieldRefEntity.FullName;
                }
                else
                {
                    fieldRefEntity.FullName = builderContext.Name;
                }
                string listID = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.ItemSites, LookUpStrategy.FULL_NAME);
                if (!string.IsNullOrEmpty(listID))
                {
                    fieldRefEntity.ListID = listID;
                }
            }
            return fieldRefEntity;
        }
    }
}
