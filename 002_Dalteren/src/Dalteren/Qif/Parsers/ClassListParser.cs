/*
 * Collects class list entries, reading only the D (description) and N (class name) codes and
 * ignoring all others. Yield adds the entry to ClassListTransactions and the transaction queue,
 * then begins a new one.
 */
using DalteRen.Qif.Transactions;
using Dalteren.PRIVERIO;

namespace DalteRen.Qif.Parsers
{
    internal class ClassListParser : IParser
    {
        private ClassListTransaction item;

        public ClassListParser()
        {
            item = new ClassListTransaction();
        }

        public void Yield(QifDocument document)
        {
            document.ClassListTransactions.Add(item);
            document.TransactionQueue.Enqueue(item);

            item = new ClassListTransaction();
        }

        public void ParseLine(string line, FileParserRequest reqeust)
        {
            // A line must hold at least one character, or Substring(1) throws.
            var value = line.Substring(1);

            switch (line[0])
            {
                case 'D':
                    item.Description = value;
                    break;
                case 'N':
                    item.ClassName = value;
                    break;
                default:
                    break;
            }
        }
    }
}
