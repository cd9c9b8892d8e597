namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QbXmlConst
    {
        public const string IIF_TERMS = "Terms";
        public const string OK = "Info";
        public const string STATUS_SEVERITY = "statusSeverity";
        public const string TERMS_ADD_RESPONSE = "TermsAddRs";
        public const string TXN_ID = "ListID";
        public const string WARN = "Warn";
    }
}
