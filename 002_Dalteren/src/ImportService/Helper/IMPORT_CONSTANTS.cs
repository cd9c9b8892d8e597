namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class IMPORT_CONSTANTS
    {
        public const string ERROR_NOT_IN_SYSTEM = "ERROR_NOT_IN_SYSTEM";
        public const string ERROR_UNKOWN_VENDOR = "ERROR_UNKOWN_VENDOR";
        public const string ERROR_UNKOWN_VENDOR_FOR_EDIT = "ERROR_UNKOWN_VENDOR_FOR_EDIT";
    }
}
