using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// One item price of a per-item price level; amounts stay raw text.
    /// </summary>
    public class PriceLevelPerItem
    {
        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item { get; set; }

        [XmlElement(ElementName = "CustomPrice")]
        public string CustomPrice { get; set; }

        [XmlElement(ElementName = "CustomPricePercent")]
        public string CustomPricePercent { get; set; }

        [XmlElement(ElementName = "AdjustPercentage")]
        public string AdjustPercentage { get; set; }

        [XmlElement(ElementName = "AdjustRelativeTo")]
        public string AdjustRelativeTo { get; set; }
    }
}
