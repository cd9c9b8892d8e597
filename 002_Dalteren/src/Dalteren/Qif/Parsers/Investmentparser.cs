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
            var text = line.Substring(1);

            switch (line[0])
            {
                case 'D':
                    item.Date = text.Trim();
                    break;
                case 'N':
                    item.Action = text;
                    break;
                case 'Y':
                    item.Security = text;
                    break;
                case 'I':
                    item.Price = Common.GetDecimal(text);
                    break;
                case 'Q':
                    item.Quantity = Common.GetDecimal(text);
                    break;
                case 'C':
                    item.ClearedStatus = text;
                    break;
                case 'P':
                    item.TextFirstLine = text;
                    break;
                case 'M':
                    item.Memo = text;
                    break;
                case 'O':
                    item.Commission = Common.GetDecimal(text);
                    break;
                case 'L':
                    item.AccountForTransfer = text;
                    break;
                case 'T':
                    item.TransactionAmount = Common.GetDecimal(text);
                    break;
                case '$':
                    item.AmountTransferred = Common.GetDecimal(text);
                    break;
                default:
                    break;
            }
        }
    }
}
