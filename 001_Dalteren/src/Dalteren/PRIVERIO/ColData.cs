/*
 * Holds one cell of a report data row, with its column id and text value both read from and
 * written as XML attributes, not child elements.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    [XmlRoot("ColData")]
    public class ColData
    {
        private string _colID = null;
        private string _value = null;

        [XmlAttribute(AttributeName = "colID")]
        public string colID
        {
            get { return _colID; }
            set { _colID = value; }
        }

        [XmlAttribute(AttributeName = "value")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
