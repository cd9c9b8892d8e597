/*
 * Holds one extension field read from XML: an owner identifier, a field name and its value, each
 * bound to a same-named element.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class DataExtRet
    {

        [XmlElement(ElementName = "OwnerID")]
        public string OwnerID { get; set; }

        [XmlElement(ElementName = "DataExtName")]
        public string DataExtName { get; set; }

        [XmlElement(ElementName = "DataExtValue")]
        public string DataExtValue { get; set; }
    }
}
