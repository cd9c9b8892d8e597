namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QBTypeRqType
    {
        public const string TermsAddRq = "TermsAddRq";
        public const string TermsQueryRq = "TermsQueryRq";
    }
}
