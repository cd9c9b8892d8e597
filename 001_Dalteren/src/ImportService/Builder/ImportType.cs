namespace ImportService.Builder
{
    /// <summary>
    /// Values a builder puts in BuilderContext.ImportType when it updates a record it found;
    /// CheckOperationSupported reads "Update". Leaving ImportType empty means an add.
    /// </summary>
    public static class ImportType
    {
        public const string UPDATE = "Update";
        public const string UPSERT = UPDATE;
        public const string ALL = UPDATE;
    }
}
