using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Item unit of measure; both members map to elements with the same names.
    /// </summary>
    public class Unit
    {
        /// <summary>
        /// Name of a unit of measure for an item.
        /// </summary>
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Abbreviation of a unit of measure for an item.
        /// </summary>
        [XmlElement(ElementName = "Abbreviation")]
        public string Abbreviation { get; set; }
    }
}
