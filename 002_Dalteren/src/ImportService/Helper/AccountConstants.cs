namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class AccountConstants
    {
        public const string ACCOUNT_TYPE_COG = "AccountTypeCog";
        public const string ACCOUNT_TYPE_EXPENSE = "AccountTypeExpense";
        public const string ACCOUNT_TYPE_INCOME = "AccountTypeIncome";
        public const string ACCOUNT_TYPE_OTHER_CURRENT_ASSET = "AccountTypeOtherCurrentAsset";
        public const string COST_OF_GOODS_SOLD_TYPE = "CostOfGoodsSoldType";
        public const string INCOME_TYPE = "IncomeType";
        public const string OTHER_CURRENT_ASSET_TYPE = "OtherCurrentAssetType";
    }
}
