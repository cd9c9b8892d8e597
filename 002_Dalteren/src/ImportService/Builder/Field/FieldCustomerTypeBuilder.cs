/*
 * Resolves a customer type by full name. Unlike the other builders here, it creates the type
 * whenever the lookup fails, with no import setting gating that step. If the type is still
 * unresolved, a warning is added and a reference with an empty ListID is returned; an empty name
 * gives an empty reference with no message.
 */
using System;

using System.Xml.Serialization;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field {
    class FieldCustomerTypeBuilder : FieldEntityRefBuilder {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCustomerTypeBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext) {
            FieldRefEntity field = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name)) {
                string listID = FetchEntity(job, builderContext, EntityType.CustomerType, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(listID)) listID = CreateEntity(job, builderContext, EntityType.CustomerType);
                field.ListID = listID;

                if (string.IsNullOrEmpty(listID)) {
                    string errMsg = string.Format(ErrorConstants.errors["a84dd62ae280b06878f9ac7a2ba905d4"], "Customer:Type", builderContext.Name);
                    builderContext.CreateAndAddWarning("a84dd62ae280b06878f9ac7a2ba905d4", errMsg, "Customer:Type");
                }
            }
            return field;
        }
    }
}
