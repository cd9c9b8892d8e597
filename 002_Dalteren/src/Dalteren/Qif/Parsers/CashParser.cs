/*
 * Parses cash-account QIF records with the shared basic-field parsing and files each finished one
 * under CashTransactions and the transaction queue.
 */
using DalteRen.Qif.Transactions;

namespace DalteRen.Qif.Parsers
{
    internal class CashParser : BasicTransactionParser
    {
        public override void Yield(QifDocument document)
        {
            document.CashTransactions.Add(Item);
            document.TransactionQueue.Enqueue(Item);

            Item = new BasicTransaction();
        }
    }
}
