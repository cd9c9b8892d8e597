namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QBCommonConstants
    {
        public const string STATUS_DUPLICATE_NAME = "3100";
        public const string STATUS_INVALID_PARAMETER = "3000";
        public const string STATUS_OK = "0";
    }
}
