/*
 * Resolves a template name to a reference by full-name lookup through the base FetchEntity,
 * without creating anything. An empty name returns an empty reference with no lookup and no
 * warning. A failed lookup adds a W69006 warning to the context but still returns the reference,
 * with an empty ListID.
 */
namespace ImportService.Builder.Field
{
    using Dalteren.Common;
    using ImportService.PRIVERIO;

    using Helper = ImportService.Helper;

    /// <summary>
    /// Field Template Builder
    /// </summary>
    internal class FieldTemplateBuilder : FieldEntityRefBuilder
    {
        #region members

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldTemplateBuilder));

        #endregion

        #region built in function

        /// <summary>
        /// Builds field Template
        /// </summary>
        /// <param name="job">Import Job</param>
		/// <param name="builderContext">Builder Context</param>
        /// <returns></returns>
        internal static Dalteren.PRIVERIO.FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            Dalteren.PRIVERIO.FieldRefEntity fieldRefEntity = new Dalteren.PRIVERIO.FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string templateId = FetchEntity(job, builderContext, Dalteren.PRIVERIO.EntityType.Template, Dalteren.PRIVERIO.LookUpStrategy.FULL_NAME);
                fieldRefEntity.ListID = templateId;
                // The missing id is reported as a warning on the context; the import continues.
                if (string.IsNullOrEmpty(templateId))
                {
                    string templateWarningDescription = string.Format(Helper.ErrorConstants.errors[WarningId.W69006_FailedToFetchWarning], DebugMessage.D69999_TEMPLATE_REF, builderContext.Name);
                    builderContext.CreateAndAddWarning(WarningId.W69006_FailedToFetchWarning, templateWarningDescription, DebugMessage.D69999_TEMPLATE_REF);
                }
            }
            return fieldRefEntity;
        }

        #endregion
    }
}
