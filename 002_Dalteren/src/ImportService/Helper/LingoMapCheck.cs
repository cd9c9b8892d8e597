namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LingoMapCheck
    {
        public const string elementNameAccount = "Account";
        public const string elementNameExchangeRate = "ExchangeRate";
        public const string elementNameIsToBePrinted = "IsToBePrinted";
        public const string elementNamePayee = "Payee";
        public const string elementNameTxnID = "TxnID";
        public const string elementNameaddress = "Address";
    }
}
