namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class ResponseElement
    {
        public const string INVOICERET = "InvoiceQueryRs";
        public const string SALESORDERRET = "SalesOrderRet";
    }
}
