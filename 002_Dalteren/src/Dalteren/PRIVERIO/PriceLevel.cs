/*
 * Deserializes a PriceLevelRet element into the level's type and fixed percentage as text, its
 * per-item entries and its currency reference. These sit on top of ListEntity's fields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Maps one PriceLevelRet element; a fixed-percentage level has no per-item entries.
    /// </summary>
    [XmlRoot(ElementName = "PriceLevelRet")]
    public class PriceLevel : ListEntity
    {
        [XmlElement(ElementName = "PriceLevelType")]
        public string PriceLevelType { get; set; }

        /// <summary>
        /// Raw text, not parsed as a number here.
        /// </summary>
        [XmlElement(ElementName = "PriceLevelFixedPercentage")]
        public string PriceLevelFixedPercentage { get; set; }

        /// <summary>
        /// One entry for each PriceLevelPerItemRet child, with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "PriceLevelPerItemRet")]
        public List<PriceLevelPerItem> PriceLevelPerItem { get; set; }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }
    }
}
