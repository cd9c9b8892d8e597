/*
 * Holds one column title line, with titleRow and value as string attributes, so the row number is
 * not parsed or checked as a number.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    [XmlRoot("ColTitle")]
    public class ColTitle
    {
        private string _titleRow = null;
        private string _value = null;

        [XmlAttribute(AttributeName = "titleRow")]
        public string titleRow
        {
            get { return _titleRow; }
            set { _titleRow = value; }
        }

        [XmlAttribute(AttributeName = "value")]
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
