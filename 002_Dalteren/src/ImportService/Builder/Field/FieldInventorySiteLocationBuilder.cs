/*
 * Resolves an inventory site location to a reference entity by its full name, which is qualified
 * with the site when needed. It returns null when the context holds no name. When the location is
 * not found, the entity comes back with FullName set and no ListID, and no warning is raised.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// Builds InventorySiteLocation
    /// </summary>
    class FieldInventorySiteLocationBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldInventorySiteLocationBuilder));

        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext, string site)
        {
            FieldRefEntity fieldRefEntity = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                fieldRefEntity = new FieldRefEntity();
                // A name without ':' is taken as unqualified and prefixed with the trimmed site,
                // so site " Main " and name "Bin1" give "Main:Bin1". The context's Name is
                // overwritten with this so the full-name lookup below searches for the qualified
                // name.
                if (!string.IsNullOrWhiteSpace(site) && builderContext.Name.IndexOf(':') < 0)
                {
                    fieldRefEntity.FullName = site.Trim() + ":" + builderContext.Name;
                    builderContext.Name = fieldRefEntity.FullName;
                }
                else
                    fieldRefEntity.FullName = builderContext.Name;

                string listID = FetchEntity(job, builderContext, EntityType.ItemSites, LookUpStrategy.FULL_NAME);
                if (!string.IsNullOrEmpty(listID))
                    fieldRefEntity.ListID = listID;
            }
            return fieldRefEntity;
        }        
    }
}
