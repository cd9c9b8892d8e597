/*
 * Builds category list entries from QIF lines, one code letter per field. On Yield it adds the
 * current entry to CategoryListTransactions and the transaction queue, then starts a new one.
 * Lines must be non-empty, unknown codes are ignored, and text values are stored untrimmed.
 */
using DalteRen.Qif.Transactions;
using Dalteren.PRIVERIO;

namespace DalteRen.Qif.Parsers
{
    internal class CategoryListParser : IParser
    {
        private CategoryListTransaction item;

        public CategoryListParser()
        {
            item = new CategoryListTransaction();
        }

        public void Yield(QifDocument document)
        {
            document.CategoryListTransactions.Add(item);
            document.TransactionQueue.Enqueue(item);

            item = new CategoryListTransaction();
        }

        public void ParseLine(string line, FileParserRequest reqeust)
        {
            var value = line.Substring(1);

            switch (line[0])
            {
                case 'D':
                    item.Description = value;
                    break;
                case 'N':
                    item.CategoryName = value;
                    break;
                case 'T':
                    item.TaxRelated = Common.GetBoolean(value);
                    break;
                case 'R':
                    item.TaxSchedule = value;
                    break;
                case 'B':
                    item.BudgetAmount = Common.GetDecimal(value);
                    break;
                case 'E':
                    item.ExpenseCategory = Common.GetBoolean(value);
                    break;
                case 'I':
                    item.IncomeCategory = Common.GetBoolean(value);
                    break;
                default:
                    break;
            }
        }
    }
}
