namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QbXmlConst
    {
        public const string IIF_TERMS = "IifTerms";
        public const string OK = "OK";
        public const string STATUS_SEVERITY = "statusSeverity";
        public const string TERMS_ADD_RESPONSE = "TermsAddResponse";
        public const string TXN_ID = "TxnID";
        public const string WARN = "WARN";
    }
}
