using System.Collections.Generic;

namespace DalteRen.Qif.Transactions
{
    /// <summary>
    /// A non-investment record (cash, bank, credit card, liability). Split entries share the key of
    /// their position, so SplitCategories[i], SplitMemos[i] and SplitAmounts[i] belong together.
    /// </summary>
    public class BasicTransaction : TransactionBase
    {
        public string Date { get; set; }
        public decimal Amount { get; set; }
        public string ClearedStatus { get; set; }
        public string Number { get; set; }
        public string Payee { get; set; }
        public string Memo { get; set; }
        public List<string> Address { get; set; } = new List<string>();
        public string Category { get; set; }
        public Dictionary<int, string> SplitCategories { get; set; } = new Dictionary<int, string>();
        public Dictionary<int, string> SplitMemos { get; set; } = new Dictionary<int, string>();
        public Dictionary<int, decimal> SplitAmounts { get; set; } = new Dictionary<int, decimal>();
    }
}
