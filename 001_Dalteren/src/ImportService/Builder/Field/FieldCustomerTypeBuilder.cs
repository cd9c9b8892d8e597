/*
 * Resolves a customer type by its full name. If the lookup misses, it tries to create the type
 * without checking any import setting. It adds a REF_NOT_FOUND warning only when creation also
 * gives no ListID, and it always returns the reference object, with no ListID when the name is
 * blank.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using QBService;
using Dalteren.Common;


namespace ImportService.Builder.Field
{
    class FieldCustomerTypeBuilder : FieldEntityRefBuilder
    {
         private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCustomerTypeBuilder));

        internal static FieldRefEntity GetField(ImportJob job,ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity customerTypeRef = new FieldRefEntity();

            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listid = FetchEntity(job,builderContext, Dalteren.PRIVERIO.EntityType.CustomerType, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(listid))
                {
                    // Unlike the class and employee builders, no auto-create setting limits this
                    // step.
                    listid = CreateEntity(job,builderContext, Dalteren.PRIVERIO.EntityType.CustomerType);
                }
                customerTypeRef.ListID = listid;

                if (string.IsNullOrEmpty(listid))
                {
                    string msg = string.Format(ErrorConstants.errors[ErrorList.REF_NOT_FOUND], Dalteren.Constants.Fields.CUSTOMERTYPE_REF
                        , builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorList.REF_NOT_FOUND, msg, Dalteren.Constants.Fields.CUSTOMERTYPE_REF);
                }
            }
                
            return customerTypeRef;
        }
    }
}
