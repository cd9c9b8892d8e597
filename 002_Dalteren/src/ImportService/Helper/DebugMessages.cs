namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class DebugMessages
    {
        public const string DM_00006 = "ALL";
        public const string DM_00007 = "ALL";
        public const string DM_00034 = "Build {0} {1} {2} :";
        public const string DM_00035 = "End Build {0}";
    }
}
