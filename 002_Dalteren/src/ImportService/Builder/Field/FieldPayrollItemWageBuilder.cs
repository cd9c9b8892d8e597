/*
 * Resolves a payroll wage item by name, with lookup only and no creation. It always returns a
 * FieldRefEntity and records an error whenever the ListID is left empty.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;

namespace ImportService.Builder.Field
{
    class FieldPayrollItemWageBuilder: FieldEntityRefBuilder
    {

        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(FieldPayrollItemWageBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity fieldPayrollItemWage = new FieldRefEntity();
            if(!String.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FetchEntity(job, builderContext, EntityType.PayrollItemWage);
                fieldPayrollItemWage.ListID = listID;
            }

            // This check runs for both a blank name and a failed lookup. The error key tells the
            // two cases apart.
            if(String.IsNullOrEmpty(fieldPayrollItemWage.ListID))
            {
                string errorKey = String.IsNullOrEmpty(builderContext.Name) ? ImportService.Helper.ErrorConstants.ERR_PAY_ITEM_NAME_NOT_FOUND : ImportService.Helper.ErrorConstants.ERR_PAY_ITEM_NOT_FOUND;
                builderContext.CreateAndAddError(errorKey, ImportService.Helper.ErrorConstants.errors[errorKey], ImportService.Helper.WarnConstants.warnFieldNames.PAY_ITEM);
            }
            return fieldPayrollItemWage;
        }
    }
}
