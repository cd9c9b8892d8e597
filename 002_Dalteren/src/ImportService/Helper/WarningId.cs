namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class WarningId
    {
        public const string W69006_FailedToFetchWarning = "W69006_FailedToFetchWarning";
    }
}
