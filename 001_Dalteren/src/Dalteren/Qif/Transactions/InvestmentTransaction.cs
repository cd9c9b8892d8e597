/*
 * A plain holder for one investment record. Price, quantity, commission and amounts are decimals
 * that stay zero until set.
 */
namespace DalteRen.Qif.Transactions
{
    /// <summary>
    /// A record of an investment account (!Type:Invst).
    /// </summary>
    public class InvestmentTransaction : TransactionBase
    {
        /// <summary>
        /// Date is a string, so no date format is parsed or checked here.
        /// </summary>
        public string Date { get; set; }
        public string Action { get; set; }
        public string Security { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public string ClearedStatus { get; set; }
        public string TextFirstLine { get; set; }
        public string Memo { get; set; }
        public decimal Commission { get; set; }
        public string AccountForTransfer { get; set; }
        public decimal TransactionAmount { get; set; }
        public decimal AmountTransferred { get; set; }
    }
}
