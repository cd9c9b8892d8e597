namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class MESSAGES
    {
        public const string BEGIN_PROCESS = "----- Customers found: [{0}] RequestId: {1} IsAdd: {2}";
        public const string END_PROCESS = "*** Customer transaction formed for name: [{0}]";
    }
}
