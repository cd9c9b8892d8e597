namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class FieldConstants
    {
        public const string INCOME_ACCOUNT = "IncomeAccount";
        public const string NAME = "NAME";
    }
}
