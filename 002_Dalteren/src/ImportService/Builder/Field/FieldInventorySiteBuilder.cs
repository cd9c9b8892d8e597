/*
 * Resolves an inventory site name to a reference entity. It first looks for an existing site by
 * full name, and if none is found it creates the site, but only when the session's highest qbXML
 * version supports adding inventory sites. A non-null entity is always returned: when the name is
 * empty it has no ListID, and when the name cannot be resolved a not-defined warning is added to
 * the context.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;
namespace ImportService.Builder.Field
{
    /// <summary>
    /// Builds InventorySite
    /// </summary>
    class FieldInventorySiteBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldInventorySiteBuilder));

        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity fieldRefEntity = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FetchEntity(job, builderContext, EntityType.InventorySite, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(listID) && QbXmlSupport.IsAddSupported(EntityType.InventorySite, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                    listID = CreateEntity(job, builderContext, EntityType.InventorySite);
                // ListID is assigned even when empty, so callers test ListID rather than null.
                fieldRefEntity.ListID = listID;
                if (string.IsNullOrEmpty(listID))
                {
                    string warningMsg = string.Format(ErrorConstants.errors[ErrorConstants.NOT_DEFINED_IN_QBWARNING], InvalidCodes.INVENTORYSITE, builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorConstants.NOT_DEFINED_IN_QBWARNING, warningMsg, InvalidCodes.INVENTORYSITE);
                }
            }
            return fieldRefEntity;
        }     
    }
}
