/*
 * Resolves a unit-of-measure set name to a reference by full-name lookup, without ever creating
 * one. Both entry points return an empty reference for an empty name, and add a W69006 warning
 * when no ListID is found. GetField asks the base builder for the id alone, while GetCompletField
 * fetches the whole entity detail and reads its ListID. In both, any exception is logged and
 * swallowed, and the reference is returned as built so far.
 */
namespace ImportService.Builder.Field
{
    using Dalteren.Common;
    using System;
    using ImportService.PRIVERIO;

    using Helper = ImportService.Helper;

    /// <summary>
    /// Field Unit Of Measure Set Builder
    /// </summary>
    internal class FieldUnitOfMeasureSetBuilder : FieldEntityRefBuilder
    {
        #region members

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldUnitOfMeasureSetBuilder));

        #endregion

        #region built in function

        /// <summary>
        /// Builds field UnitOfMeasureSet
        /// </summary>
        /// <param name="job">Import Job</param>
        /// <param name="builderContext">Builder Context</param>
        /// <returns></returns>
        internal static Dalteren.PRIVERIO.FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            Dalteren.PRIVERIO.FieldRefEntity fieldRefEntity = new Dalteren.PRIVERIO.FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // Catching everything here means a lookup failure yields an empty reference with
                // no warning, rather than an error thrown to the caller.
                try
                {
                    // The call is qualified with the base class name; it goes to
                    // FieldEntityRefBuilder's lookup by full name.
                    string unitOfMeasureId = FieldEntityRefBuilder.FetchEntity(job, builderContext, Dalteren.PRIVERIO.EntityType.UnitOfMeasureSet, Dalteren.PRIVERIO.LookUpStrategy.FULL_NAME);
                    fieldRefEntity.ListID = unitOfMeasureId;
                    if (string.IsNullOrEmpty(unitOfMeasureId))
                    {
                        string unitOfMeasureWarningDescription = string.Format(Helper.ErrorConstants.errors[WarningId.W69006_FailedToFetchWarning], DebugMessage.D219992_UNIT_OF_MEASURE_REF, builderContext.Name);
                        builderContext.CreateAndAddWarning(WarningId.W69006_FailedToFetchWarning, unitOfMeasureWarningDescription, DebugMessage.D219992_UNIT_OF_MEASURE_REF);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged with no name argument, so the entry does not
                    // identify which unit-of-measure set failed.
                    LOG.Error(DebugMessage.D69994_GENERIC_EXCEPTION_MSG, ex, null);
                }
            }
            return fieldRefEntity;
        }

        /// <summary>
        /// Builds field UnitOfMeasureSet
        /// </summary>
        /// <param name="job">Import Job</param>
        /// <param name="builderContext">Builder Context</param>
        /// <returns></returns>
        internal static Dalteren.PRIVERIO.FieldRefEntity GetCompletField(ImportJob job, BuilderContext builderContext)
        {
            Dalteren.PRIVERIO.FieldRefEntity fieldRefEntity = new Dalteren.PRIVERIO.FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                try
                {
                    // The reference takes ListID from the entity, and the warning is decided by
                    // ListID as well.
                    Dalteren.PRIVERIO.GenericEntityDetail entityDetail = FieldEntityRefBuilder.FetchCompleteEntity(job, builderContext, Dalteren.PRIVERIO.EntityType.UnitOfMeasureSet, Dalteren.PRIVERIO.LookUpStrategy.FULL_NAME);

                    // A null detail leaves ListID unset instead of throwing on the dereference.
                    if (entityDetail != null)
                    {
                        fieldRefEntity.ListID = entityDetail.ListID;
                    }
                    if (entityDetail == null || string.IsNullOrEmpty(entityDetail.ListID))
                    {
                        string unitOfMeasureWarningDescription = string.Format(Helper.ErrorConstants.errors[WarningId.W69006_FailedToFetchWarning], DebugMessage.D219992_UNIT_OF_MEASURE_REF, builderContext.Name);
                        builderContext.CreateAndAddWarning(WarningId.W69006_FailedToFetchWarning, unitOfMeasureWarningDescription, DebugMessage.D219992_UNIT_OF_MEASURE_REF);
                    }
                }
                catch (Exception ex)
                {
                    // An exception here skips the warning, so the caller receives an empty
                    // reference with only a log entry.
                    LOG.Error(DebugMessage.D69994_GENERIC_EXCEPTION_MSG, ex, null);
                }
            }
            return fieldRefEntity;
        }

        #endregion
    }
}
