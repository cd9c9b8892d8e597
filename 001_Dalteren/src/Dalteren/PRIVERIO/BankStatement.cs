/*
 * Holds one bank statement transaction, with account, payee, currency and payment method
 * references; amounts, rates and flags stay as text.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
  public class BankStatement : TxnEntity
  {
    public FieldRefEntity BankAccount { get; set; }
    public FieldRefEntity Payee { get; set; }
    /// <summary>
    /// Kept as a string, so no numeric parsing or culture rules apply here.
    /// </summary>
    public string Amount { get; set; }
    public string Description { get; set; }
    public string CheckNumber { get; set; }
    public FieldRefEntity Currency { get; set; }
    public string ExchangeRate { get; set; }
    public string IsToBePrinted { get; set; }

    /// <summary>
    /// A single line here, where Bill holds a list of them.
    /// </summary>
    public FieldExpenseAccountLine ExpenseAccountLine { get; set; }

    public EntityType EntityType { get; set; }
    public FieldRefEntity PaymentMethod { get; set; }
  }
}
