/*
 * Fills one BasicTransaction from QIF lines, where the first character of each line is a field
 * code and the rest is its value. Callers pass each line of a record to ParseLine and then call
 * Yield, which subclasses use to store Item and start a fresh one. Until Yield, a repeated code
 * overwrites a scalar field or appends to a list.
 */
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
            // Assumes a non-empty line, since Substring(1) throws on an empty string.
            var value = line.Substring(1);

            switch (line[0])
            {
                case 'D':
                    // Only the date is trimmed; other values keep any surrounding spaces.
                    Item.Date = value.Trim();
                    break;
                case 'T':
                    Item.Amount = Common.GetDecimal(value);
                    break;
                case 'C':
                    Item.ClearedStatus = value;
                    break;
                case 'N':
                    Item.Number = value;
                    break;
                case 'P':
                    Item.Payee = value;
                    break;
                case 'M':
                    Item.Memo = value;
                    break;
                case 'A':
                    Item.Address.Add(value);
                    break;
                case 'L':
                    Item.Category = value;
                    break;
                case 'S':
                    // Split entries are keyed by position. E uses the amount count, which only
                    // rises once $ is read, so the sequence S, E, $ puts all three on key 0 and
                    // the next split uses key 1.
                    Item.SplitCategories.Add(Item.SplitCategories.Count, value);
                    break;
                case '$':
                    Item.SplitAmounts.Add(Item.SplitAmounts.Count, Common.GetDecimal(value));
                    break;
                case 'E':
                    Item.SplitMemos.Add(Item.SplitAmounts.Count, value);
                    break;
                default:
                    break;
            }
        }
    }
}
