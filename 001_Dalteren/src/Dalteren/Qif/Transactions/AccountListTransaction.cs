namespace DalteRen.Qif.Transactions
{
    /// <summary>
    /// An account record (!Account); it applies to the transactions that follow it.
    /// </summary>
    public class AccountListTransaction : TransactionBase
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }
}
