/*
 * Parses credit card QIF records with the shared basic-field parsing and stores each finished one
 * in CreditCardTransactions and the transaction queue.
 */
using DalteRen.Qif.Transactions;

namespace DalteRen.Qif.Parsers
{
    internal class CreditCardParser : BasicTransactionParser
    {
        public override void Yield(QifDocument document)
        {
            document.CreditCardTransactions.Add(Item);
            document.TransactionQueue.Enqueue(Item);

            Item = new BasicTransaction();
        }
    }
}
