namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class Token
    {
        public const string LIST_ID_TAGS = "ListID";
        public const string VENDOR_NAME_HEADER = "VendorNameHeader";
    }
}
