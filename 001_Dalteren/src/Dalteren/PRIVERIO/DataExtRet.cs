using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Holds one custom field value read from or written to the XML, keyed by owner and field name.
    /// </summary>
    public class DataExtRet
    {
        /// <summary>
        /// GUID ID of the object owner.
        /// </summary>
        [XmlElement(ElementName = "OwnerID")]
        public string OwnerID { get; set; }

        /// <summary>
        /// Unique identifier of a custom field.
        /// </summary>
        [XmlElement(ElementName = "DataExtName")]
        public string DataExtName { get; set; }

        /// <summary>
        /// Value kept as raw text; any typing is left to the caller.
        /// </summary>
        [XmlElement(ElementName = "DataExtValue")]
        public string DataExtValue { get; set; }
    }
}
