namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class UserActionConstants
    {
        public const string STR_UPDATE = "StrUpdate";
    }
}
