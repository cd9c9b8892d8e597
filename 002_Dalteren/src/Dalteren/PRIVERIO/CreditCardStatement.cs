/*
 * Holds a credit card statement entry: a TxnEntity plus card account, payee, amount, currency and
 * a single expense line.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class CreditCardStatement : TxnEntity
    {
        /// <summary>
        /// These carry no XmlElement attributes, so XmlSerializer names each element after its
        /// property.
        /// </summary>
        public FieldRefEntity CardAccount { get; set; }
        public FieldRefEntity Payee { get; set; }
        public string Amount { get; set; }
        public FieldRefEntity Currency { get; set; }
        public string ExchangeRate { get; set; }
        public string Memo { get; set; }
        public string Number { get; set; }

        public FieldExpenseAccountLine ExpenseAccountLine { get; set; }

        public EntityType EntityType { get; set; }
    }
}
