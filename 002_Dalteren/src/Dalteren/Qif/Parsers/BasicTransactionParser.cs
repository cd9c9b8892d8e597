using DalteRen.Qif.Transactions;
using Dalteren.PRIVERIO;
using System;

namespace DalteRen.Qif.Parsers
{
    internal abstract class BasicTransactionParser : IParser
    {
        public BasicTransaction Item;

        protected BasicTransactionParser()
        {
            Item = new BasicTransaction();
        }

        public abstract void Yield(QifDocument document);

        public virtual void ParseLine(string line, FileParserRequest reqeust)
        {
            var text = line.Substring(1);

            switch (line[0])
            {
                case 'D':
                    Item.Date = text.Trim();
                    break;
                case 'T':
                    Item.Amount = Common.GetDecimal(text);
                    break;
                case 'C':
                    Item.ClearedStatus = text;
                    break;
                case 'N':
                    Item.Number = text;
                    break;
                case 'P':
                    Item.Payee = text;
                    break;
                case 'M':
                    Item.Memo = text;
                    break;
                case 'A':
                    Item.Address.Add(text);
                    break;
                case 'L':
                    Item.Category = text;
                    break;
                case 'S':
                    Item.SplitCategories.Add(Item.SplitCategories.Count, text);
                    break;
                case '$':
                    Item.SplitAmounts.Add(Item.SplitAmounts.Count, Common.GetDecimal(text));
                    break;
                case 'E':
                    Item.SplitMemos.Add(Item.SplitAmounts.Count, text);
                    break;
                default:
                    break;
            }
        }
    }
}
