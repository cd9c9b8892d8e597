/*
 * Resolves a payment method reference from the context's name. It looks the name up, and if
 * nothing is found it creates a new payment method. A failure to find or create is reported as a
 * warning, not an error, so the import can continue without the reference.
 */
using Dalteren.PRIVERIO;
using System;

namespace ImportService.Builder.Field
{
    class FieldPaymentMethodBuilder: FieldEntityRefBuilder
    {

        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(FieldPaymentMethodBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            // The returned object is never null. When the name is empty or resolution fails, its
            // ListID is left empty and callers must check it.
            FieldRefEntity field = new FieldRefEntity();
            if (!String.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FetchEntity(job, builderContext, EntityType.PaymentMethod);
                if (String.IsNullOrEmpty(listID))
                {
                    listID = CreateEntity(job, builderContext, EntityType.PaymentMethod);
                }

                field.ListID = listID;
                // An empty name never reaches this point, so a blank input produces no warning at
                // all.
                if (String.IsNullOrEmpty(listID))
                {
                    string errorMessage = String.Format(ImportService.Helper.ErrorConstants.errors[ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE]
                                                    , ImportService.Helper.WarnConstants.warnFieldNames.PAYMENT_METHOD, builderContext.Name);
                    builderContext.CreateAndAddWarning(ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE, errorMessage, ImportService.Helper.WarnConstants.warnFieldNames.PAYMENT_METHOD);
                }
            }
            return field;
        }
    }
}
