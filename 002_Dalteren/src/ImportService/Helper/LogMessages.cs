namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LogMessages
    {
        public const string BUILD_INSERT = "<== Attempting to new EstimateAdd entity. rowNumber: {0}";
        public const string BUILD_UPDATE = "<== Attempting to {0} EstimateMod entity. rowNumber: {1}";
    }
}
