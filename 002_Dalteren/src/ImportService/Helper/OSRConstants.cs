namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class OSRConstants
    {
        public const string LEGACY_OSR_SCHEMA = "LegacyOsrSchema";
    }
}
