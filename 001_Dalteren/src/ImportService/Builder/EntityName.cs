namespace ImportService.Builder
{
    /// <summary>
    /// Query request names the transaction builders pass to FindTxnById/FindTxnByRefNo.
    /// </summary>
    public static class EntityName
    {
        public const string Invoice = "InvoiceQueryRq";
        public const string SALESORDER = "SalesOrderQueryRq";
    }
}
