/*
 * Holds one credit card credit as XmlSerializer reads it, with amounts and rates kept as raw
 * element text. Callers can match it against a payee name and a date string through Equals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
  [XmlRoot("CreditCardCreditRet")]
  public class CreditCardCredit : TxnEntity
  {
    [XmlElement(ElementName = "AccountRef")]
    public FieldRefEntity Account { get; set; }

    [XmlElement(ElementName = "PayeeEntityRef")]
    public FieldRefEntity Payee { get; set; }

    /// <summary>
    /// Kept as a string, so the text is not parsed as a number during deserialization, and a
    /// missing element leaves it null.
    /// </summary>
    [XmlElement(ElementName = "Amount")]
    public string Amount { get; set; }

    [XmlElement(ElementName = "CurrencyRef")]
    public FieldRefEntity Currency { get; set; }

    [XmlElement(ElementName = "ExchangeRate")]
    public string ExchangeRate { get; set; }

    [XmlElement(ElementName = "AmountInHomeCurrency")]
    public string AmountInHomeCurrency { get; set; }

    [XmlElement(ElementName = "Memo")]
    public string Memo { get; set; }

    /// <summary>
    /// Because XmlElement sits on a list, each ExpenseLineRet element directly under the root
    /// becomes one entry, with no wrapping element.
    /// </summary>
    [XmlElement(ElementName = "ExpenseLineRet")]
    public List<FieldExpenseAccountLine> ExpenseAccountLines { get; set; }

    [XmlElement(ElementName = "ItemLineRet")]
    public List<FieldExpenseItemLine> ExpenseItemLines { get; set; }

    [XmlElement(ElementName = "ItemGroupLineRet")]
    public List<SalesGroupLine> ExpenseItemGroupLines { get; set; }

    [XmlElement(ElementName = "SalesTaxCodeRef")]
    public FieldRefEntity SalesTaxCode { get; set; }

    [XmlElement(ElementName = "IsTaxIncluded")]
    public string IsTaxIncluded { get; set; }

    /// <summary>
    /// This overload takes strings and does not override object.Equals, so collections and equality
    /// comparisons never call it.
    /// </summary>
    public bool Equals(string payee, string txnStrDate, string dateFormat)
    {
      // A null provider makes the parse follow the current culture. Unparsable text returns false
      // rather than throwing. The payee is checked only after the date matches, and a null Payee
      // returns false.
      if (DateTime.TryParseExact(txnStrDate, dateFormat, null,
        DateTimeStyles.None, out var txnDate)
        && IsOnDay(txnDate)
        && Payee != null
        && Payee.FullName == payee)
      {
        return true;
      }

      return false;
    }
  }
}
