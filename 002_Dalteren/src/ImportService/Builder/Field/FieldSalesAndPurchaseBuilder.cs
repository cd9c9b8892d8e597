/*
 * Builds the sales-and-purchase block of an item from an item mapping entity. It copies the
 * descriptions, the price and the cost, and resolves an income account, an expense account of the
 * cost-of-goods-sold type and a preferred vendor. All three lookups reuse one BuilderContext,
 * which Init re-targets before each call. The block is always returned, even when an account is
 * missing.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using ImportService.PRIVERIO;
using ImportService.Helper;
namespace ImportService.Builder.Field
{
    /// <summary>
    /// Builds SalesAndPurchase
    /// </summary>
    class FieldSalesAndPurchaseBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldClassBuilder));

        internal static FieldSalesAndPurchase GetField(ImportJob job, ItemEntity itemEntity, BuilderContext builderContext)
        {
            FieldSalesAndPurchase salesAndPurchase = new FieldSalesAndPurchase();
            salesAndPurchase.SalesDescription = itemEntity.SalesDescription;
            salesAndPurchase.SalesPrice = BuilderUtils.NumberTrim(itemEntity.Price);
            // Each account lookup passes the account type it expects and the invalid code under
            // which its own problems are reported.
            salesAndPurchase.IncomeAccount = FieldAccountBuilder.GetField(job, builderContext.Init(itemEntity.IncomeAccount, Constants.ACCOUNT_TYPE_INCOME, InvalidCodes.INCOME_ACCOUNT, true));
            salesAndPurchase.PurchaseDescription = itemEntity.PurchaseDescription;
            salesAndPurchase.PurchaseCost = BuilderUtils.NumberTrim(itemEntity.PurchaseCost);
            salesAndPurchase.ExpenseAccount = FieldAccountBuilder.GetField(job, builderContext.Init(itemEntity.ExpenseAccount, Constants.ACCOUNT_TYPE_COST_OF_GOODS_SOLD, InvalidCodes.EXPENSE_ACCOUNT, true));
            // If either account failed to resolve, a single error is added with the
            // expense-account error code, including when only the income account is missing.
            if (salesAndPurchase.IncomeAccount == null || salesAndPurchase.ExpenseAccount == null)
                builderContext.CreateAndAddError(ErrorConstants.FIELD_EXPENSE_ACCOUNT_ERROR, ErrorConstants.errors[ErrorConstants.FIELD_EXPENSE_ACCOUNT_ERROR], null, true);
            salesAndPurchase.PrefVendor = FieldVendorBuilder.GetField(job, builderContext.Init(itemEntity.PrefVendor));
            return salesAndPurchase;
        }
    }
}
