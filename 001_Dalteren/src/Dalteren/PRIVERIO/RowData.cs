/*
 * Holds a row's type and value, both read from and written as string attributes of a RowData
 * element.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    [XmlRoot("RowData")]
    public class RowData
    {
        private string _rowType = null;
        private string _value = null;

        [XmlAttribute(AttributeName = "rowType")]
        public string rowType
        {
            get { return _rowType; }
            set { _rowType = value; }
        }

        [XmlAttribute(AttributeName = "value")]
        public string value
        {
            get { return _value; }
            set { _value = value; } 
        }
    }
}
