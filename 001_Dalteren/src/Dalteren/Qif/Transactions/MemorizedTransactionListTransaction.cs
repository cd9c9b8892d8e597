/*
 * A plain holder for one memorized transaction. The lists and dictionaries start empty rather than
 * null, so callers can add to them at once.
 */
using System.Collections.Generic;

namespace DalteRen.Qif.Transactions
{
    /// <summary>
    /// A memorized transaction record (!Type:Memorized), with its optional amortization lines 1-7.
    /// </summary>
    public class MemorizedTransactionListTransaction : TransactionBase
    {
        public TransactionType Type { get; set; }
        public decimal Amount { get; set; }
        public string ClearedStatus { get; set; }
        public string Payee { get; set; }
        public string Memo { get; set; }
        public List<string> Address { get; set; } = new List<string>();
        public string Category { get; set; }
        /// <summary>
        /// The three split dictionaries are separate. Their entries belong together only by sharing
        /// an int key, so a split must use the same key in each.
        /// </summary>
        public Dictionary<int, string> SplitCategories { get; set; } = new Dictionary<int, string>();
        public Dictionary<int, string> SplitMemos { get; set; } = new Dictionary<int, string>();
        public Dictionary<int, decimal> SplitAmounts { get; set; } = new Dictionary<int, decimal>();
        /// <summary>
        /// The first-payment date is a string and stays null until set. The other amortization
        /// values stay zero until set.
        /// </summary>
        public string AmortizationFirstPaymentDate { get; set; }
        public decimal AmortizationTotalYearsForLoan { get; set; }
        public decimal AmortizationNumberOfPaymentsAlreadyMade { get; set; }
        public decimal AmortizationNumberOfPeriodsPerYear { get; set; }
        public decimal AmortizationInterestRate { get; set; }
        public decimal AmortizationCurrentLoanBalance { get; set; }
        public decimal AmortizationOriginalLoanAmount { get; set; }
    }
}
