/*
 * Resolves a sales tax code name to a list ID using the job's tax code lookup strategy, and adds a
 * warning when nothing matches.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    internal class FieldSalesTaxCodeBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldSalesTaxCodeBuilder));

        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            // Returns null silently for an empty name, and returns null after the warning for a
            // name with no match. No code is created and no error is added.
            FieldRefEntity fieldRefEntity = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // There is no fallback to a tax group lookup here, unlike the item sales tax
                // builder.
                string salesTaxCodeIDList = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.SalesTaxCode, job.JobContext.ImportSetting.TaxCodeLookUpStrategy);
                if (!string.IsNullOrEmpty(salesTaxCodeIDList))
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = salesTaxCodeIDList;
                }
                else
                {
                    string warningMessage = string.Format(ErrorConstants.errors[ErrorConstants.ERROR_IS_1032], "SalesTaxCode", builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorConstants.ERROR_IS_1032, warningMessage, "SalesTaxCode");
                }
            }
            return fieldRefEntity;
        }
    }
}
