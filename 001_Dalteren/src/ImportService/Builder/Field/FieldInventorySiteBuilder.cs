/*
 * Resolves an inventory site name to a ListID. It first looks the site up by full name, and if
 * nothing is found it tries to create the site. When neither step yields a ListID, a
 * missing-reference warning is added to the context. An empty name returns a FieldRefEntity with
 * no ListID rather than null.
 */
using System;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field
{
    class FieldInventorySiteBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldInventorySiteBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity fieldRefEntity = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                String sites = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.InventorySite, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(sites))
                {
                    // Creation is tried only when the session's highest qbXML version supports
                    // adding inventory sites. Otherwise the empty lookup result stands and
                    // triggers the warning.
                    if (QbXmlSupport.IsAddSupported(Dalteren.PRIVERIO.EntityType.InventorySite, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion) ))
                    {
                        sites = FieldEntityRefBuilder.CreateEntity(job, builderContext, EntityType.InventorySite);
                    }                   
                }
                fieldRefEntity.ListID = sites;
                if (string.IsNullOrEmpty(sites))
                {
                    string errorMessage = string.Format(ErrorConstants.errors["priverio.EntityRef.Missing"], EntityType.InventorySite, builderContext.Name);
                    builderContext.CreateAndAddWarning("priverio.EntityRef.Missing", errorMessage, EntityType.InventorySite.ToString());
                }
            }
            return fieldRefEntity;
        }
    }

}
