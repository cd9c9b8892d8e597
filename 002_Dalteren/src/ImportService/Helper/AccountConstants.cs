/*
 * Account type names kept as text. Several values appear under two constant names, so code using
 * either name compares against the same string.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class AccountConstants
    {
        /// <summary>
        /// Same value as COST_OF_GOODS_SOLD_TYPE, but changing one does not change the other.
        /// </summary>
        public const string ACCOUNT_TYPE_COG = "CostOfGoodsSold";
        public const string ACCOUNT_TYPE_EXPENSE = "Expense";
        public const string ACCOUNT_TYPE_INCOME = "Income";
        public const string ACCOUNT_TYPE_OTHER_CURRENT_ASSET = "OtherCurrentAsset";
        public const string COST_OF_GOODS_SOLD_TYPE = "CostOfGoodsSold";
        public const string INCOME_TYPE = "Income";
        public const string OTHER_CURRENT_ASSET_TYPE = "OtherCurrentAsset";
    }
}
