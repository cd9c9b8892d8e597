/*
 * Carries one credit card statement entry as plain properties with no XML mapping attributes. It
 * pairs a single expense account line with the card account, payee and entity type.
 */
namespace Dalteren.PRIVERIO
{
  public class CreditCardStatement : TxnEntity
  {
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
