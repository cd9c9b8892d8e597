using DalteRen.Qif.Transactions;
using Dalteren.PRIVERIO;

namespace DalteRen.Qif.Parsers
{
    internal class MemorizedTransactionListParser : IParser
    {
        private MemorizedTransactionListTransaction item;

        public MemorizedTransactionListParser()
        {
            item = new MemorizedTransactionListTransaction();
        }

        public void Yield(QifDocument document)
        {
            document.MemorizedTransactionListTransactions.Add(item);
            document.TransactionQueue.Enqueue(item);

            item = new MemorizedTransactionListTransaction();
        }

        public void ParseLine(string line, FileParserRequest reqeust)
        {
            var text = line.Substring(1);

            switch (line[0])
            {
                case 'T':
                    item.Amount = Common.GetDecimal(text);
                    break;
                case 'C':
                    item.ClearedStatus = text;
                    break;
                case 'P':
                    item.Payee = text;
                    break;
                case 'M':
                    item.Memo = text;
                    break;
                case 'A':
                    item.Address.Add(text);
                    break;
                case 'L':
                    item.Category = text;
                    break;
                case 'S':
                    item.SplitCategories.Add(item.SplitCategories.Count, text);
                    break;
                case '$':
                    item.SplitAmounts.Add(item.SplitAmounts.Count, Common.GetDecimal(text));
                    break;
                case 'E':
                    item.SplitMemos.Add(item.SplitAmounts.Count, text);
                    break;
                case 'K':

                    if (text == "C") item.Type = TransactionType.Check;
                    else if (text == "D") item.Type = TransactionType.Deposit;
                    else if (text == "E") item.Type = TransactionType.ElectronicPayee;
                    else if (text == "I") item.Type = TransactionType.Investment;
                    else if (text == "P") item.Type = TransactionType.Payment;

                    break;

                case '1':
                    item.AmortizationFirstPaymentDate = text.Trim();
                    break;
                case '2':
                    item.AmortizationTotalYearsForLoan = Common.GetDecimal(text);
                    break;
                case '3':
                    item.AmortizationNumberOfPaymentsAlreadyMade = Common.GetDecimal(text);
                    break;
                case '4':
                    item.AmortizationNumberOfPeriodsPerYear = Common.GetDecimal(text);
                    break;
                case '5':
                    item.AmortizationInterestRate = Common.GetDecimal(text);
                    break;
                case '6':
                    item.AmortizationCurrentLoanBalance = Common.GetDecimal(text);
                    break;
                case '7':
                    item.AmortizationOriginalLoanAmount = Common.GetDecimal(text);
                    break;
                default:
                    break;
            }
        }
    }
}
