namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LingoMapCheck
    {
        public const string elementNameAccount = "AccountRef";
        public const string elementNameExchangeRate = "ExchangeRate";
        public const string elementNameIsToBePrinted = "IsToBePrinted";
        public const string elementNamePayee = "PayeeEntityRef";
        public const string elementNameTxnID = "TxnID";
        public const string elementNameaddress = "Address";
    }
}
