namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class EndPoint
    {
        public const string SALES_ORDER = "SalesOrderQueryRq";
        public const string SALES_RECEIPT = "SalesReceiptQueryRq";
        public const string TIME_TRACKING = "TimeTrackingQueryRq";
    }
}
