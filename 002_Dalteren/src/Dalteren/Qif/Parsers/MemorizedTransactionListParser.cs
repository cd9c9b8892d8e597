/*
 * Builds memorized transaction entries from QIF lines. It reads the same payee, amount, address,
 * category and split codes as the basic transaction parser, plus a K type code and codes 1 to 7
 * for loan amortization values. Yield adds the current entry to
 * MemorizedTransactionListTransactions and the transaction queue, then starts a new one. There is
 * no date code here, so a D line is ignored like any unknown code.
 */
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
            var value = line.Substring(1);

            switch (line[0])
            {
                case 'T':
                    item.Amount = Common.GetDecimal(value);
                    break;
                case 'C':
                    item.ClearedStatus = value;
                    break;
                case 'P':
                    item.Payee = value;
                    break;
                case 'M':
                    item.Memo = value;
                    break;
                case 'A':
                    item.Address.Add(value);
                    break;
                case 'L':
                    item.Category = value;
                    break;
                case 'S':
                    // As in the basic parser, S and $ are keyed by their own counts and E by the
                    // amount count. So S, E, $ for one split all use key 0, and the next split
                    // uses key 1.
                    item.SplitCategories.Add(item.SplitCategories.Count, value);
                    break;
                case '$':
                    item.SplitAmounts.Add(item.SplitAmounts.Count, Common.GetDecimal(value));
                    break;
                case 'E':
                    item.SplitMemos.Add(item.SplitAmounts.Count, value);
                    break;
                case 'K':

                    // Matching is exact and case-sensitive: "C" gives Check, while "c" or "C "
                    // matches nothing and leaves Type as it was.
                    if (value == "C") item.Type = TransactionType.Check;
                    else if (value == "D") item.Type = TransactionType.Deposit;
                    else if (value == "E") item.Type = TransactionType.ElectronicPayee;
                    else if (value == "I") item.Type = TransactionType.Investment;
                    else if (value == "P") item.Type = TransactionType.Payment;

                    break;

                case '1':
                    // Only the first-payment date is trimmed; codes 2 to 7 are parsed as decimals
                    // through Common.GetDecimal.
                    item.AmortizationFirstPaymentDate = value.Trim();
                    break;
                case '2':
                    item.AmortizationTotalYearsForLoan = Common.GetDecimal(value);
                    break;
                case '3':
                    item.AmortizationNumberOfPaymentsAlreadyMade = Common.GetDecimal(value);
                    break;
                case '4':
                    item.AmortizationNumberOfPeriodsPerYear = Common.GetDecimal(value);
                    break;
                case '5':
                    item.AmortizationInterestRate = Common.GetDecimal(value);
                    break;
                case '6':
                    item.AmortizationCurrentLoanBalance = Common.GetDecimal(value);
                    break;
                case '7':
                    item.AmortizationOriginalLoanAmount = Common.GetDecimal(value);
                    break;
                default:
                    break;
            }
        }
    }
}
