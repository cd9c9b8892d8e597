namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class ExportConstants
    {
        public const string ITEM = "";
        /// <summary>The filter kind of the online migration's list queries; it names no date type.</summary>
        public const string COMMON_ONLINE_REALM = "OnlineRealm";
    }
}
