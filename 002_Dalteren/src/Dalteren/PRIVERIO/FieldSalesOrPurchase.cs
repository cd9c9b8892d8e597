/*
 * Holds one side of a sale or purchase for XML serialization. Price, price percent, description
 * and the apply flag are strings, and the account is a nested reference.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
  public class FieldSalesOrPurchase
  {
    string _Price;
    string _PricePercent;
    FieldRefEntity _AccountRef;
    string _Desc;
    string _ApplyAccountRefToExistingTxns;

    [XmlElement(ElementName = "Price")]
    public string Price { get => _Price; set => _Price = value; }

    [XmlElement(ElementName = "PricePercent")]
    public string PricePercent { get => _PricePercent; set => _PricePercent = value; }

    /// <summary>
    /// Serialized through FieldRefEntity, so its XmlElement members are written inside AccountRef
    /// and its XmlIgnore members never are.
    /// </summary>
    [XmlElement(ElementName = "AccountRef")]
    public FieldRefEntity Account { get => _AccountRef; set => _AccountRef = value; }

    [XmlElement(ElementName = "Desc")]
    public string Description { get => _Desc; set => _Desc = value; }

    [XmlElement(ElementName = "ApplyAccountRefToExistingTxns")]
    public string ApplyAccountRefToExistingTxns { get => _ApplyAccountRefToExistingTxns; set => _ApplyAccountRefToExistingTxns = value; }
  }
}
