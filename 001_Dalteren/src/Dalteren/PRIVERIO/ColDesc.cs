/*
 * Describes one report column: colID and dataType come from attributes, ColType from a child
 * element, and its titles from repeated ColTitle children. The colID attribute has the same name
 * as the one on ColData cells.
 */
namespace Dalteren.PRIVERIO
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("ColDesc")]
    public class ColDesc
    {
        private List<ColTitle> _colTitleList = null;
        private string _colType = null;
        private string _colID = null;
        private string _dataType = null;

        /// <summary>
        /// No wrapper element here, so each ColTitle child becomes one list entry, in document
        /// order.
        /// </summary>
        [XmlElement(ElementName = "ColTitle")]
        public List<ColTitle> ColTitleList
        {
            get { return _colTitleList; }
            set { _colTitleList = value; }
        }

        [XmlElement(ElementName = "ColType")]
        public string ColType
        {
            get { return _colType; }
            set { _colType = value; }
        }

        [XmlAttribute(AttributeName = "colID")]
        public string colID
        {
            get { return _colID; }
            set { _colID = value; }
        }

        [XmlAttribute(AttributeName = "dataType")]
        public string dataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }  
    }
}
