/*
 * Resolves a vehicle name to a reference by full-name lookup. If the lookup fails, it creates the
 * vehicle, but only when the connected QuickBooks version supports adding vehicles. An empty name
 * returns an empty reference untouched. When neither lookup nor creation produces an id, a W69006
 * warning is added to the context and the reference is still returned.
 */
namespace ImportService.Builder.Field
{
    using Dalteren.Common;
    using ImportService.PRIVERIO;
    using Dalteren.PRIVERIO;

    using Helper = ImportService.Helper;

    /// <summary>
    /// Field Vehicle Builder
    /// </summary>
    internal class FieldVehicleBuilder : FieldEntityRefBuilder
    {
        #region members

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCurrencyBuilder));
        internal const string VEHICLE = "Vehicle";

        #endregion

        #region built in function

        /// <summary>
        /// Builds field Vehicle
        /// </summary>
        /// <param name="job">Import Job</param>
        /// <param name="builderContext">Builder Context</param>
        /// <returns></returns>
        internal static Dalteren.PRIVERIO.FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            Dalteren.PRIVERIO.FieldRefEntity fieldRefEntity = new Dalteren.PRIVERIO.FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string vehicleId = FetchEntity(job, builderContext, EntityType.Vehicle, LookUpStrategy.FULL_NAME);
                // Creation is gated on the session's maximum qbXML version, so on versions without
                // Vehicle add support, a missing vehicle goes straight to the warning.
                if (string.IsNullOrEmpty(vehicleId) && QbXmlSupport.IsAddSupported(EntityType.Vehicle, QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion)))
                {
                    vehicleId = CreateEntity(job, builderContext, EntityType.Vehicle);
                }
                fieldRefEntity.ListID = vehicleId;
                // This check covers both a failed lookup with no creation attempted and a creation
                // that returned no id.
                if (string.IsNullOrEmpty(vehicleId))
                {
                    string vehicleWarningDescription = string.Format(Helper.ErrorConstants.errors[WarningId.W69006_FailedToFetchWarning], DebugMessage.D135996_VEHICLE_REF, builderContext.Name);
                    builderContext.CreateAndAddWarning(WarningId.W69006_FailedToFetchWarning, vehicleWarningDescription, DebugMessage.D135996_VEHICLE_REF);
                }
            }
            return fieldRefEntity;
        }

        #endregion
    }
}
