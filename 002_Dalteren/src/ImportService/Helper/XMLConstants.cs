namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class XMLConstants
    {
        public const string Operation = "Operation";
    }
}
