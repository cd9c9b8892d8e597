/*
 * Resolves a customer message name to a list id by looking it up by full name and creating it when
 * not found. An unresolved name leaves ListID empty and adds a warning to the context, not an
 * error.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.PRIVERIO;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    class FieldCustomerMsgBuilder : FieldEntityRefBuilder
    {
        // Create logger using the Log4net.
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCustomerMsgBuilder));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            // A non-null FieldRefEntity is always returned, with ListID unset when Name is empty.
            FieldRefEntity field = new FieldRefEntity();

            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string customerMsgListId =
                    FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.CustomerMsg, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(customerMsgListId))
                {
                    customerMsgListId = CreateEntity(job, builderContext, EntityType.CustomerMsg);

                }
                field.ListID = customerMsgListId;
                if (string.IsNullOrEmpty(customerMsgListId))
                {
                    // The INVALID_CREDITTO text is formatted with the node name and the given
                    // name. The warning is filed with the node name as its field.
                    string errorMessage = string.Format(ErrorConstants.errors[RuntimeConstants.INVALID_CREDITTO], RuntimeConstants.QB_CUSTOMERMSG_NODE, builderContext.Name);
                    builderContext.CreateAndAddWarning(RuntimeConstants.INVALID_CREDITTO, errorMessage, RuntimeConstants.QB_CUSTOMERMSG_NODE);
                }
            }
            return field;
        }
    }
}
