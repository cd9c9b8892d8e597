/*
 * Maps one DataRow element: an optional RowData child plus ColData children repeated directly
 * under it, with no wrapping list element.
 */
namespace Dalteren.PRIVERIO
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlRoot gives the element name DataRow, so the class name Datarow never appears in the XML.
    /// </summary>
    [XmlRoot("DataRow")]
    public class Datarow
    {
        private RowData _rowData = null;
        private List<ColData> _colDataList = null;

        [XmlElement(ElementName = "RowData")]
        public RowData RowData
        {
            get { return _rowData; }
            set { _rowData = value; }
        }

        [XmlElement(ElementName = "ColData")]
        public List<ColData> ColDataList
        {
            get { return _colDataList; }
            set { _colDataList = value; }
        }     
    }
}
