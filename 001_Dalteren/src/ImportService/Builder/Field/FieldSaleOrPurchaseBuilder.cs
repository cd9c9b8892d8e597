/*
 * Builds the sales or purchase block of an item from its sales description, its income account
 * resolved to an account reference, and its price.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.PRIVERIO;
using Dalteren.Mapping;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    internal class FieldSaleOrPurchaseBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldClassBuilder));

        internal static FieldSalesOrPurchase GetField(ImportJob job, ItemEntity itemEntity, BuilderContext builderContext)
        {
            // Before the account lookup, the shared context is initialized with the income account
            // name, the account field constant, the debit balance type and true.
            FieldSalesOrPurchase fseOrPur = new FieldSalesOrPurchase 
            {
                Description = itemEntity.SalesDescription,
                Account = FieldAccountBuilder.GetField(job,builderContext.Init(itemEntity.IncomeAccount,FieldConstants.FIELD_ACCOUNT,FieldConstants.NORMAL_BALANCE_TYPE_DEBIT,true))
            };

            // A missing account records ERROR_IS_1024, but the block is still returned with its
            // price.
            if (fseOrPur.Account == null)
            {
                builderContext.CreateAndAddError(ErrorConstants.ERROR_IS_1024, ErrorConstants.errors[ErrorConstants.ERROR_IS_1024], null, true);
            }

            // The price goes through BuilderUtils.NumberTrim whether or not the account resolved.
            fseOrPur.Price = BuilderUtils.NumberTrim(itemEntity.Price);
            return fseOrPur;
        }
    }
}
