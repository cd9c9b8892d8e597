/*
 * Holds one credit card statement line as strings and reports its kind as CreditCardStatement
 * through GetEntityType.
 */
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public class CreditCardStatementEntity : PurchaseLineEntity
    {
        public string TxnDate { get; set; }

        public string CardAccount { get; set; }

        public string Payee { get; set; }

        public string Amount { get; set; }

        public string Currency { get; set; }

        public string ExchangeRate { get; set; }

        /// <summary>
        /// Debit, Credit and Amount are set independently; the class does not derive one from
        /// another.
        /// </summary>
        public string Debit { get; set; }

        public string Credit { get; set; }

        public string Memo { get; set; }

        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return PRIVERIO.EntityType.CreditCardStatement;
        }
    }
}
