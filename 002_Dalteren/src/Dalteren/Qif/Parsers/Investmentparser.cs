/*
 * Builds InvestmentTransaction entries from QIF lines, mapping each leading code letter to a field
 * and ignoring unknown codes. Price, quantity, commission, transaction amount and transferred
 * amount pass through Common.GetDecimal, the date is trimmed, and other text is kept as given.
 * Yield adds the current entry to InvestmentTransactions and the transaction queue, then starts a
 * new one. It must therefore be called at the end of each record, or the next record's lines
 * overwrite this one.
 */
using DalteRen.Qif.Transactions;
using Dalteren.PRIVERIO;

namespace DalteRen.Qif.Parsers
{
    internal class InvestmentParser : IParser
    {
        private InvestmentTransaction item;

        public InvestmentParser()
        {
            item = new InvestmentTransaction();
        }

        public void Yield(QifDocument document)
        {
            document.InvestmentTransactions.Add(item);
            document.TransactionQueue.Enqueue(item);

            item = new InvestmentTransaction();
        }

        public void ParseLine(string line, FileParserRequest reqeust)
        {
            // Everything after the code letter is the value; an empty line throws here.
            var value = line.Substring(1);

            switch (line[0])
            {
                case 'D':
                    item.Date = value.Trim();
                    break;
                case 'N':
                    item.Action = value;
                    break;
                case 'Y':
                    item.Security = value;
                    break;
                case 'I':
                    item.Price = Common.GetDecimal(value);
                    break;
                case 'Q':
                    item.Quantity = Common.GetDecimal(value);
                    break;
                case 'C':
                    item.ClearedStatus = value;
                    break;
                case 'P':
                    // Here P fills TextFirstLine, not a payee field as in the basic transaction
                    // parser.
                    item.TextFirstLine = value;
                    break;
                case 'M':
                    item.Memo = value;
                    break;
                case 'O':
                    item.Commission = Common.GetDecimal(value);
                    break;
                case 'L':
                    item.AccountForTransfer = value;
                    break;
                case 'T':
                    item.TransactionAmount = Common.GetDecimal(value);
                    break;
                case '$':
                    item.AmountTransferred = Common.GetDecimal(value);
                    break;
                default:
                    break;
            }
        }
    }
}
