/*
 * Builds the sales-and-purchase block of an item entity. Descriptions are copied, and the price
 * and cost are trimmed. The income account, the cost-of-goods-sold account and the preferred
 * vendor are resolved through their builders, with the one context re-initialised with Init before
 * each lookup.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.Mapping;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field
{
    class FieldSalesAndPurchaseBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldClassBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldSalesAndPurchase GetField(ImportJob job, ItemEntity itemEntity, BuilderContext builderContext)
        {
            FieldSalesAndPurchase fieldspurchase = new FieldSalesAndPurchase();
            fieldspurchase.SalesDescription = itemEntity.SalesDescription;
            fieldspurchase.SalesPrice = ImportService.Helper.BuilderUtils.NumberTrim(itemEntity.Price);
            // Each account lookup passes an account type string and a label through Init, such as
            // "Income" with "Income Account".
            fieldspurchase.IncomeAccount = FieldAccountBuilder.GetField(job, builderContext.Init(itemEntity.IncomeAccount, "Income", "Income Account", true));
            fieldspurchase.PurchaseDescription = itemEntity.PurchaseDescription;
            fieldspurchase.PurchaseCost = ImportService.Helper.BuilderUtils.NumberTrim(itemEntity.PurchaseCost);
            fieldspurchase.ExpenseAccount = FieldAccountBuilder.GetField(job, builderContext.Init(itemEntity.ExpenseAccount, "CostOfGoodsSold", "Cost Of Goods Sold Account", true));

            // If either account lookup returns null, one combined error is added. The block is
            // still returned with its other fields filled.
            if (fieldspurchase.IncomeAccount == null || fieldspurchase.ExpenseAccount == null)
            {
                builderContext.CreateAndAddError("priverio.Item.IncomeAccount.ExpenseAccount.Missing", ErrorConstants.errors["priverio.Item.IncomeAccount.ExpenseAccount.Missing"], null, true);
            }
            // The vendor is resolved last. A vendor that cannot be found does not add to the
            // account error above.
            fieldspurchase.PrefVendor = FieldVendorBuilder.GetField(job, builderContext.Init(itemEntity.PrefVendor, null, ""));

            return fieldspurchase;
        }
    }
}
