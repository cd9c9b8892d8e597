/*
 * Parses liability-account QIF records with the shared basic-field parsing and adds each finished
 * one to LiabilityTransactions and the transaction queue.
 */
using DalteRen.Qif.Transactions;

namespace DalteRen.Qif.Parsers
{
    internal class LiabilityParser : BasicTransactionParser
    {
        public override void Yield(QifDocument document)
        {
            document.LiabilityTransactions.Add(Item);
            document.TransactionQueue.Enqueue(Item);

            Item = new BasicTransaction();
        }
    }
}
