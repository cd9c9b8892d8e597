namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LingoMapTxnInterface
    {
        public const string elementNameExpenseLineAdd = "ExpenseLineAdd";
        public const string elementNameExpenseLineMod = "ExpenseLineMod";
        public const string elementNameItemLineAdd = "ItemLineAdd";
        public const string elementNameItemLineMod = "ItemLineMod";
    }
}
