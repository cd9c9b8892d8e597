/*
 * Describes sales and purchase details together for XML serialization. Descriptions, price, cost
 * and the apply-to-existing flags are plain strings. The income, expense, tax code and vendor
 * references nest FieldRefEntity objects, so the XmlIgnore members of that class are dropped from
 * those elements.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
  public class FieldSalesAndPurchase
  {
    string _SalesDesc;
    string _SalesPrice;
    FieldRefEntity _IncomeAccountRef;
    string _ApplyIncomeAccountRefToExistingTxns;
    string _PurchaseDesc;
    string _PurchaseCost;
    FieldRefEntity _PurchaseTaxCodeRef;
    FieldRefEntity _ExpenseAccountRef;
    string _ApplyExpenseAccountRefToExistingTxns;
    FieldRefEntity _PrefVendorRef;

    /// <summary>
    /// Property names differ from element names here, and reading and writing XML follow
    /// ElementName. Renaming the C# property leaves the XML unchanged, but editing ElementName
    /// changes which element is written and matched.
    /// </summary>
    [XmlElement(ElementName = "SalesDesc")]
    public string SalesDescription
    {
      get { return _SalesDesc; }
      set { _SalesDesc = value; }
    }
    
    /// <summary>
    /// Price and cost stay strings, so number format and culture are whatever the XML text holds.
    /// Nothing here parses or rounds them.
    /// </summary>
    [XmlElement(ElementName = "SalesPrice")]
    public string SalesPrice
    {
      get { return _SalesPrice; }
      set { _SalesPrice = value; }
    }

    [XmlElement(ElementName = "IncomeAccountRef")]
    public FieldRefEntity IncomeAccount
    {
      get { return _IncomeAccountRef; }
      set { _IncomeAccountRef = value; }
    }

    /// <summary>
    /// This flag is kept as text. A null value leaves the element out when serializing.
    /// </summary>
    [XmlElement(ElementName = "ApplyIncomeAccountRefToExistingTxns")]
    public string ApplyIncomeAccountRefToExistingTxns
    {
      get { return _ApplyIncomeAccountRefToExistingTxns; }
      set { _ApplyIncomeAccountRefToExistingTxns = value; }
    }

    [XmlElement(ElementName = "PurchaseDesc")]
    public string PurchaseDescription
    {
      get { return _PurchaseDesc; }
      set { _PurchaseDesc = value; }
    }

    [XmlElement(ElementName = "PurchaseCost")]
    public string PurchaseCost
    {
      get { return _PurchaseCost; }
      set { _PurchaseCost = value; }
    }

    [XmlElement (ElementName = "PurchaseTaxCodeRef")]
    public FieldRefEntity PurchaseTaxCode
    {
      get { return _PurchaseTaxCodeRef; }
      set { _PurchaseTaxCodeRef = value; }
    }

    [XmlElement(ElementName = "ExpenseAccountRef")]
    public FieldRefEntity ExpenseAccount
    {
      get { return _ExpenseAccountRef; }
      set { _ExpenseAccountRef = value; }
    }

    [XmlElement(ElementName ="ApplyExpenseAccountRefToExistingTxns")]
    public string ApplyExpenseAccountRefToExistingTxns
    {
      get { return _ApplyExpenseAccountRefToExistingTxns; }
      set { _ApplyExpenseAccountRefToExistingTxns = value; }
    }

    [XmlElement(ElementName = "PrefVendorRef")]
    public FieldRefEntity PrefVendor
    {
      get { return _PrefVendorRef; }
      set { _PrefVendorRef = value; }
    }
  }
}
