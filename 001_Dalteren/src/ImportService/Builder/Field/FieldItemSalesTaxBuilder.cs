/*
 * Resolves an item sales tax field to a list ID reference. It first checks that a name was given.
 * It then looks the name up as an item sales tax using the job's tax code lookup strategy, and if
 * that finds nothing, looks it up as an item sales tax group by full name.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.PRIVERIO;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    internal class FieldItemSalesTaxBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldItemSalesTaxBuilder));

        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity fieldRefEntity = null;
            // An empty name is an error here, and the method returns null at once without any
            // lookup.
            if (string.IsNullOrEmpty(builderContext.Name))
            {
                builderContext.CreateAndAddError(ErrorConstants.ERROR_IS_1048, ErrorConstants.errors[ErrorConstants.ERROR_IS_1048], builderContext.FieldName);
                return fieldRefEntity;
            }

            string itemSalesTaxListID = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.ItemSalesTax, job.JobContext.ImportSetting.TaxCodeLookUpStrategy);
            if (!string.IsNullOrEmpty(itemSalesTaxListID))
            {
                fieldRefEntity = new FieldRefEntity();
                fieldRefEntity.ListID = itemSalesTaxListID;
            }
            else
            {
                // Tax groups are always matched by full name, whatever the tax code lookup
                // strategy is.
                string itemSalesTaxGroupListID = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.ItemSalesTaxGroup, LookUpStrategy.FULL_NAME);
                if (!string.IsNullOrEmpty(itemSalesTaxGroupListID))
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = itemSalesTaxGroupListID;
                }
                else
                {
                    // Neither lookup matched, so an error is recorded and the method returns null.
                    builderContext.CreateAndAddError(ErrorConstants.ERROR_IS_1026, ErrorConstants.errors[ErrorConstants.ERROR_IS_1026], builderContext.FieldName);
                }
            }
            return fieldRefEntity;
        }
    }
}
