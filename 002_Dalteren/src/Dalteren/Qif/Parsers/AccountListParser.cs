/*
 * Builds account-list records from QIF lines. ParseLine fills the current record field by field,
 * and Yield hands the record to the document and starts a fresh one. Callers must send all of a
 * record's lines before calling Yield once at its end. Lines after the last Yield stay in the
 * parser until the next Yield.
 */
using DalteRen.Qif.Transactions;
using DalteRen.Qif.Transactions.Fields;
using Dalteren.PRIVERIO;

namespace DalteRen.Qif.Parsers
{
    internal class AccountListParser : IParser
    {
        /// <summary>
        /// The record under construction, replaced on every Yield.
        /// </summary>
        private AccountListTransaction item;

        public AccountListParser()
        {
            item = new AccountListTransaction();
        }

        public void Yield(QifDocument document)
        {
            document.AccountListTransactions.Add(item);
            // The same object goes into both the list and the queue.
            document.TransactionQueue.Enqueue(item);

            // A new record is needed because both collections still reference the yielded one, and
            // later lines would otherwise change it.
            item = new AccountListTransaction();
        }

        public void ParseLine(string line, FileParserRequest reqeust)
        {
            // The first character is the field code and the rest is the value. An empty line makes
            // Substring(1) throw ArgumentOutOfRangeException.
            var value = line.Substring(1);

            switch (line[0])
            {
                case AccountInformationFields.Name:
                    item.Name = value;
                    break;
                case AccountInformationFields.Description:
                    item.Description = value;
                    break;
                // T is matched as a literal character rather than through
                // AccountInformationFields.
                case 'T':
                    item.Type = value;
                    break;
                // Unknown codes are ignored, and a repeated code overwrites the earlier value.
                default:
                    break;
            }
        }
    }
}
