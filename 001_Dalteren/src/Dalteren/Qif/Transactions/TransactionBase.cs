namespace DalteRen.Qif.Transactions
{
    /// <summary>
    /// Base of every QIF record that a parser hands to QifDocument.TransactionQueue.
    /// </summary>
    public abstract class TransactionBase
    {
    }
}
