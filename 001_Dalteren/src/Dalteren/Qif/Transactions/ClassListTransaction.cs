namespace DalteRen.Qif.Transactions
{
    /// <summary>
    /// A class record (!Type:Class); it applies to the transactions that follow it.
    /// </summary>
    public class ClassListTransaction : TransactionBase
    {
        public string ClassName { get; set; }
        public string Description { get; set; }
    }
}
