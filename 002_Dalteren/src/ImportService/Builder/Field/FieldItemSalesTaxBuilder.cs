/*
 * Resolves an item sales tax reference from the name in the builder context by lookup only, and
 * never creates one. It first searches item sales taxes using the job's tax-code lookup strategy,
 * then falls back to item sales tax groups. If both searches miss, or the name is empty, it
 * records an error on the context and returns null.
 */
using Dalteren.PRIVERIO;
using System;

namespace ImportService.Builder.Field
{
    class FieldItemSalesTaxBuilder: FieldEntityRefBuilder
    {

        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(FieldItemSalesTaxBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity fieldItemSalesTax = null;
            
            if (!String.IsNullOrEmpty(builderContext.Name))
            {
                #region UPSERT CAPABLE ITEM SALES TAX FIELD
                string listID = FetchEntity(job, builderContext, EntityType.ItemSalesTax, job.JobContext.ImportSetting.TaxCodeLookUpStrategy);
                if (!String.IsNullOrEmpty(listID))
                {
                    fieldItemSalesTax = new FieldRefEntity();
                    fieldItemSalesTax.ListID = listID;
                }
                else
                {
                    // The group fallback always matches by full name, whatever the tax-code
                    // strategy is set to.
                    listID = FetchEntity(job, builderContext, EntityType.ItemSalesTaxGroup, LookUpStrategy.FULL_NAME);
                    if (!String.IsNullOrEmpty(listID))
                    {
                        fieldItemSalesTax = new FieldRefEntity();
                        fieldItemSalesTax.ListID = listID;
                    }
                    else
                    {
                        builderContext.CreateAndAddError(ImportService.Helper.ErrorConstants.ERR_MAP_TAXCODE, ImportService.Helper.ErrorConstants.errors[ImportService.Helper.ErrorConstants.ERR_MAP_TAXCODE], builderContext.FieldName);
                    }
                }
                #endregion
            }
            else
            {
                // A blank name is an error here. The payment method and ship method builders skip
                // a blank name quietly instead.
                builderContext.CreateAndAddError(ImportService.Helper.ErrorConstants.ERR_ITEM_SALES_TAX_REQUIRED, ImportService.Helper.ErrorConstants.errors[ImportService.Helper.ErrorConstants.ERR_ITEM_SALES_TAX_REQUIRED], builderContext.FieldName);
            }
            return fieldItemSalesTax;
        }

    }
}
