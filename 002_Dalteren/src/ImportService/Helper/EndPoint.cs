namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class EndPoint
    {
        public const string SALES_ORDER = "SalesOrder";
        public const string SALES_RECEIPT = "SalesReceipt";
        public const string TIME_TRACKING = "TimeTracking";
    }
}
