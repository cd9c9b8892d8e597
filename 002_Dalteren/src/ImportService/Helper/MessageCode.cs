namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class MessageCode
    {
        public const string ITEM_RECEIPT_LINE_NOT_FOUND = "ItemReceiptLinesRequired";
    }
}
