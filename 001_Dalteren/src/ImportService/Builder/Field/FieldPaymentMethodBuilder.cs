/*
 * Resolves a payment method name to a list ID, looking it up by full name and creating the payment
 * method when the lookup finds nothing.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
namespace ImportService.Builder.Field
{
    internal class FieldPaymentMethodBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldPaymentMethodBuilder));

        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            // The reference is always returned, never null. With an empty name its ListID stays
            // unset and no warning is added.
            FieldRefEntity fieldRefEntity = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.PaymentMethod, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(listID))
                {
                    listID = FieldEntityRefBuilder.CreateEntity(job, builderContext, EntityType.PaymentMethod);
                }

                fieldRefEntity.ListID = listID;

                // When both lookup and creation fail, only a warning is recorded. No error is
                // added, and the reference is still returned with an empty ListID.
                if (string.IsNullOrEmpty(listID))
                {
                    string warningMessage = string.Format(ErrorConstants.errors[ErrorConstants.ERROR_IS_1032], "PaymentMethod", builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorConstants.ERROR_IS_1032, warningMessage, "PaymentMethod");
                }
            }

            return fieldRefEntity;
        }
    }
}
