namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QBErrorCollection
    {
        public const string STATUS_ENTRY_NOT_BALANCED = "StatusEntryNotBalanced";
        public const string UNABLE_TO_POST_DEPOSIT = "UnableToPostDeposit";
    }
}
