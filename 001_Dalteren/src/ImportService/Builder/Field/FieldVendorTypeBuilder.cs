/*
 * Resolves the vendor type name held in the builder context to a list reference. It looks the name
 * up by full name and falls back to creating the vendor type when it is not found. An empty name
 * returns a reference with no ListID and raises no diagnostics.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Runtime.CompilerServices;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    class FieldVendorTypeBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldVendorTypeBuilder));

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <returns>The field.</returns>
        /// <param name="builderContext">Builder context.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity vendorTypeRef = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listId = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.VendorType, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(listId))
                {
                    listId = FieldEntityRefBuilder.CreateEntity(job, builderContext, EntityType.VendorType);
                }
                vendorTypeRef.ListID = listId;
                // An empty ListID after both attempts is recorded only as a warning. The vendor
                // type label is passed both into the message and as the field label.
                if (string.IsNullOrEmpty(listId))
                {
                    string message = string.Format(ErrorConstants.errors[StringTable.Get(134016)], StringTable.Get(157734), builderContext.Name);
                    builderContext.CreateAndAddWarning(StringTable.Get(134016), message, StringTable.Get(157734));
                }
            }
            return vendorTypeRef;
        }
    }
}
