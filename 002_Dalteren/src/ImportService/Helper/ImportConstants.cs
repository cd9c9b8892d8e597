namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class ImportConstants
    {
        public const string EDIT = "EDIT";
        public const string ERROR_LOG = "ALL";
        public const string INVALID_QUANTITY = "INVALID_QUANTITY";
        public const string SALE_ORDER_TAX_INCLUDED = "ALL";
    }
}
