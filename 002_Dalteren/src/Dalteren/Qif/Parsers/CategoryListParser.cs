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
            var text = line.Substring(1);

            switch (line[0])
            {
                case 'D':
                    item.Description = text;
                    break;
                case 'N':
                    item.CategoryName = text;
                    break;
                case 'T':
                    item.TaxRelated = Common.GetBoolean(text);
                    break;
                case 'R':
                    item.TaxSchedule = text;
                    break;
                case 'B':
                    item.BudgetAmount = Common.GetDecimal(text);
                    break;
                case 'E':
                    item.ExpenseCategory = Common.GetBoolean(text);
                    break;
                case 'I':
                    item.IncomeCategory = Common.GetBoolean(text);
                    break;
                default:
                    break;
            }
        }
    }
}
