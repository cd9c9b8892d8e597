/*
 * Resolves a sales tax code reference by lookup only, using the job's tax-code lookup strategy. A
 * miss is recorded as a warning and yields null. A blank name returns null with nothing recorded.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using System;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    class FieldSalesTaxCodeBuilder: FieldEntityRefBuilder
    {

        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(FieldSalesTaxCodeBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity fieldSalesTaxCode = null;
            
            if (!String.IsNullOrEmpty(builderContext.Name))
            {
                // Unlike the item sales tax builder, there is no fallback search. One lookup
                // decides the result.
                string listID = FetchEntity(job, builderContext, EntityType.SalesTaxCode, job.JobContext.ImportSetting.TaxCodeLookUpStrategy);
                if (!String.IsNullOrEmpty(listID))
                {
                    fieldSalesTaxCode = new FieldRefEntity();
                    fieldSalesTaxCode.ListID = listID;
                }
                else
                {
                    // The warning text is built by filling the WARN_COULD_NT_FIND_OR_CREATE
                    // template with the field label and the unmatched name.
                    string errorMessage = String.Format(ImportService.Helper.ErrorConstants.errors[ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE]
                                                    , ImportService.Helper.WarnConstants.warnFieldNames.SALES_TAX_CODE, builderContext.Name);
                    builderContext.CreateAndAddWarning(ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE, errorMessage, ImportService.Helper.WarnConstants.warnFieldNames.SALES_TAX_CODE); 
                }        
            }
            return fieldSalesTaxCode;
        }
    }
}
