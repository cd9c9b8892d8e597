/*
 * Maps a receipt-of-items transaction record onto a serializable object, with each field bound by
 * attribute to an element of the ItemReceiptRet XML so XmlSerializer can fill it and write it
 * back. The properties only wrap private fields, and amounts, rates and flags stay as strings with
 * no parsing or checks. Line collections are split by element name, and one method matches a
 * receipt against a vendor name and a date string.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;

#region Transactions

namespace Dalteren.PRIVERIO
{
  /// <summary>
  /// XmlRoot sets the element name used when an ItemReceipt is the root of what is serialized or
  /// read.
  /// </summary>
  [XmlRoot(ElementName = "ItemReceiptRet")]
  public class ItemReceipt : TxnEntity
  {
    private FieldRefEntity vendorField;
    [XmlElement(ElementName = "VendorRef")]
    public FieldRefEntity Vendor
    {
      get { return vendorField; }
      set { vendorField = value; }
    }

    private FieldRefEntity aPAccountField;
    [XmlElement(ElementName = "APAccountRef")]
    public FieldRefEntity APAccount
    {
      get { return aPAccountField; }
      set { aPAccountField = value; }
    }

    private FieldRefEntity liabilityAccountField;
    [XmlElement(ElementName = "LiabilityAccountRef")]
    public FieldRefEntity LiabilityAccount
    {
      get { return liabilityAccountField; }
      set { liabilityAccountField = value; }
    }

    /// <summary>
    /// Kept as the raw element text, so callers that need a number must parse it themselves; it
    /// stays null when the element is absent.
    /// </summary>
    private string totalAmountField;
    [XmlElement(ElementName = "TotalAmount")]
    public string TotalAmount
    {
      get { return totalAmountField; }
      set { totalAmountField = value; }
    }

    private FieldRefEntity currencyField;
    [XmlElement(ElementName = "CurrencyRef")]
    public FieldRefEntity Currency
    {
      get { return currencyField; }
      set { currencyField = value; }
    }

    private string exchangeRateField;
    [XmlElement(ElementName = "ExchangeRate")]
    public string ExchangeRate
    {
      get { return exchangeRateField; }
      set { exchangeRateField = value; }
    }

    private string amountInHomeCurrencyField;
    [XmlElement(ElementName = "TotalAmountInHomeCurrency")]
    public string AmountInHomeCurrency
    {
      get { return amountInHomeCurrencyField; }
      set { amountInHomeCurrencyField = value; }
    }

    private string memoField;
    [XmlElement(ElementName = "Memo")]
    public string Memo
    {
      get { return memoField; }
      set { memoField = value; }
    }

    private string linkToTxnIDField;
    [XmlElement(ElementName = "LinkToTxnID")]
    public string LinkToTxnID
    {
      get { return linkToTxnIDField; }
      set { linkToTxnIDField = value; }
    }

    /// <summary>
    /// With XmlElement on a list and no XmlArray, each LinkedTxn element directly under the receipt
    /// becomes one entry here, with no wrapping element.
    /// </summary>
    private List<LinkedTxn> linkedTxns;
    [XmlElement(ElementName = "LinkedTxn")]
    public List<LinkedTxn> LinkedTxns
    {
      get { return linkedTxns; }
      set { linkedTxns = value; }
    }

    /// <summary>
    /// Account-based expense lines and item lines come from differently named elements, so each
    /// list holds only its own kind.
    /// </summary>
    private List<FieldExpenseAccountLine> expenseLines;
    [XmlElement(ElementName = "ExpenseLineRet")]
    public List<FieldExpenseAccountLine> ExpenseAccountLines
    {
      get { return expenseLines; }
      set { expenseLines = value; }
    }

    private List<FieldExpenseItemLine> expenseItemLines;
    [XmlElement(ElementName = "ItemLineRet")]
    public List<FieldExpenseItemLine> ExpenseItemLines
    {
      get
      {
          return expenseItemLines;
      }
      set { expenseItemLines = value; }
    }

    /// <summary>
    /// Group lines reuse the SalesGroupLine type, bound here to the ItemGroupLineRet element.
    /// </summary>
    private List<SalesGroupLine> expenseItemGroupLines;
    [XmlElement(ElementName = "ItemGroupLineRet")]
    public List<SalesGroupLine> ExpenseItemGroupLines
    {
      get
      {
          
        return expenseItemGroupLines;
      }
      set
      {
          expenseItemGroupLines = value;
      }
    }

    private FieldRefEntity salesTaxCodeEntity;
    [XmlElement(ElementName = "SalesTaxCodeRef")]
    public FieldRefEntity SalesTaxCode
    {
      get { return salesTaxCodeEntity; }
      set { salesTaxCodeEntity = value; }
    }

    /// <summary>
    /// Held as the element's text, so whatever the XML holds is kept unchecked.
    /// </summary>
    private string isTaxIncluded;
    [XmlElement(ElementName = "IsTaxIncluded")]
    public string IsTaxIncluded
    {
      get { return isTaxIncluded; }
      set { isTaxIncluded = value; }
    }

    /// <summary>
    /// True only when the date string parses exactly in dateFormat, is TxnDate's day, and the vendor
    /// name matches exactly. Any parse failure gives false, never an exception.
    /// </summary>
    public bool Equals(string vendor, string txnStrDate, string dateFormat)
    {
        DateTime txnDate;
        // A null format provider makes TryParseExact use the current culture, and the whole string
        // must match dateFormat exactly: with "yyyyMMdd", for example, anything but eight digits
        // fails and the method returns false.
        if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out txnDate))
        {
            // TxnDate is read with the invariant culture and only the date parts are compared, so
            // a time of day is ignored.
            if (IsOnDay(txnDate))
            {
            // An ordinal, case-sensitive comparison of the full name. This step reads Vendor with
            // no null check, so it needs a vendor reference to be set whenever the date matches.
            if (this.Vendor.FullName == vendor)
            {
              return true;
            }
          }
        }
        // Reached when the string does not parse, the day differs or the vendor name differs.
        return false;
    }
  }
}

#endregion
