/*
 * Resolves a customer message name to a ListID through a full-name lookup, and creates the message
 * entity when the lookup finds nothing.
 */
using System;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    internal class FieldCustomerMsgBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCustomerMsgBuilder));

        /// <summary>
        /// Always returns a non-null FieldRefEntity, whose ListID stays unset for an empty name.
        /// When both lookup and creation come back empty, a warning rather than an error is added,
        /// formatted with the "Customer message: " label and the name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity customerMsgRef = new FieldRefEntity();
            
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string resultEntity = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.CustomerMsg, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(resultEntity))
                {
                    resultEntity = FieldEntityRefBuilder.CreateEntity(job, builderContext, EntityType.CustomerMsg);
                }

                customerMsgRef.ListID = resultEntity;

                if (string.IsNullOrEmpty(resultEntity))
                {
                    var message = String.Format(ErrorConstants.errors[ErrorCodes.ENTITY_LOOKUP_FAILED], "Customer message: ", builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorCodes.ENTITY_LOOKUP_FAILED,
                        message, "Customer message: ");
                }
            }

            return customerMsgRef;
        }
    }
}
