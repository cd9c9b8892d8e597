/*
 * Builds the sales side of an item from the mapped item entity. It copies the sales description,
 * resolves the income account through FieldAccountBuilder, and trims the price. A missing income
 * account is recorded as an error, but the object is still returned.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    class FieldSaleOrPurchaseBuilder : FieldEntityRefBuilder
    {
        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(FieldClassBuilder));

        internal static FieldSalesOrPurchase GetField(ImportJob job, Dalteren.Mapping.ItemEntity itemEntity, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldSalesOrPurchase fieldSalesOrPurchase = new FieldSalesOrPurchase()
            {
                Description = itemEntity.SalesDescription
                ,
                Account = FieldAccountBuilder.GetField(job, builderContext.Init(itemEntity.IncomeAccount, "Income", "Income Account", true))
            };

            // The caller's builderContext is reinitialised with the income account name before the
            // account lookup, and that same context receives this error.
            if (fieldSalesOrPurchase.Account == null)
                builderContext.CreateAndAddError(ImportService.Helper.ErrorConstants.ERR_MAP_INCOMEACCT, ImportService.Helper.ErrorConstants.errors[ImportService.Helper.ErrorConstants.ERR_MAP_INCOMEACCT], null, true);
            fieldSalesOrPurchase.Price = ImportService.Helper.BuilderUtils.NumberTrim(itemEntity.Price);

            return fieldSalesOrPurchase;
        }
    }
}
