namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class Labels
    {
        public const string LOG_XML_CREATED = "Build {0} XML successfully";
        public const string LOG_XML_CREATING = "Building {0} XML, Request Id {1}, IsAdd {2}";
    }
}
