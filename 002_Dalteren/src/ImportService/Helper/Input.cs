namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class Input
    {
        public const string NOT_APPLICABLE = "NotApplicable";
    }
}
