namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class ImportErrorStatus
    {
        public const string DATA_LOGICAL_ERROR = "DATA_LOGICAL_ERROR";
        public const string DATA_VALIDATION_ERROR = "DATA_VALIDATION_ERROR";
    }
}
