namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class PreferencesConstant
    {
        public const string DQBT_IMPORT_OF_JOURNAL_TRANSACTION = "DqbtImportOfJournalTransaction";
    }
}
