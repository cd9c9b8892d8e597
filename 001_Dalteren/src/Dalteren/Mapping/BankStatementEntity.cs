using System;
using System.Windows;

using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// One bank statement line. It derives from the purchase line entity, so it carries that
    /// entity's members as well; fields here such as amount, debit and credit are strings with no
    /// check that they agree or parse.
    /// </summary>
    [Serializable]
    public class BankStatementEntity : PurchaseLineEntity
    {
        /// <summary>
        /// Transaction Date
        /// </summary>
        public string TxnDate { get; set; }

        /// <summary>
        /// Bank Account
        /// </summary>
        public string BankAccount { get; set; }

        /// <summary>
        /// Payee
        /// </summary>
        public string Payee { get; set; }

        /// <summary>
        /// amount
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// Check number
        /// </summary>
        public string CheckNumber { get; set; }

        /// <summary>
        /// Currency
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Exchange Rate
        /// </summary>
        public string ExchangeRate { get; set; }

        /// <summary>
        /// Debit
        /// </summary>
        public string Debit { get; set; }

        /// <summary>
        /// Credit
        /// </summary>
        public string Credit { get; set; }

        /// <summary>
        /// IsToBePrinted
        /// </summary>
        public string IsToBePrinted { get; set; }

        /// <summary>
        /// Get the entity type
        /// </summary>
        public override EntityType GetEntityType()
        {
            // Reports the bank statement type, overriding whatever the purchase line base reports,
            // so this line is handled as a statement entry.
            return EntityType.BankStatement;
        }
    }
}
