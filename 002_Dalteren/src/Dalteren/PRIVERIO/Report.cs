/*
 * Describes the XML shape of a ReportRet response for XmlSerializer. A report has a header of
 * titles and counts, a list of column descriptions, and a body of data rows whose cells are
 * attribute pairs. Data goes down the tree from Report to ReportData to Datarow, then to RowData
 * or ColData. No member here reads or checks the values.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "ReportRet")]
    public class Report : QBEntity
    {
        [XmlElement(ElementName = "ReportTitle")]
        public string ReportTitle { get; set; }

        [XmlElement(ElementName = "ReportSubtitle")]
        public string ReportSubtitle { get; set; }

        [XmlElement(ElementName = "ReportBasis")]
        public string ReportBasis { get; set; }

        /// <summary>
        /// These counts are ints, so the serializer parses the element text itself. Text that is
        /// not a whole number makes deserialization throw, and a missing element leaves the count
        /// at 0.
        /// </summary>
        [XmlElement(ElementName = "NumRows")]
        public int NumRows { get; set; }

        [XmlElement(ElementName = "NumColumns")]
        public int NumColumns { get; set; }

        [XmlElement(ElementName = "NumColTitleRows")]
        public int NumColTitleRows { get; set; }

        /// <summary>
        /// XmlElement on a list means each ColDesc element sits directly under ReportRet with no
        /// wrapper element, and repeated elements are added in document order.
        /// </summary>
        [XmlElement(ElementName = "ColDesc")]
        public List<ColDesc> ColDescList { get; set; }

        [XmlElement(ElementName = "ReportData")]
        public ReportData ReportData { get; set; }

        /// <summary>
        /// DataExtRet elements are collected into CustomFields even though the names differ.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields { get; set; }
    }

    [XmlRoot(ElementName = "ReportData")]
    public class ReportData
    {
        [XmlElement(ElementName = "DataRow")]
        public List<Datarow> DataRowList { get; set; }
    }

    [XmlRoot(ElementName = "ColDesc")]
    public class ColDesc
    {
        [XmlElement(ElementName = "ColTitle")]
        public List<ColTitle> ColTitleList { get; set; }

        [XmlElement(ElementName = "ColType")]
        public string ColType { get; set; }

        [XmlAttribute(AttributeName = "colID")]
        public string colID { get; set; }

        [XmlAttribute(AttributeName ="dataType")]
        public string dataType { get; set; }
    }

    [XmlRoot(ElementName = "ColTitle")]
    public class ColTitle
    {
        [XmlAttribute(AttributeName = "titleRow")]
        public string titleRow { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string value { get; set; }
    }

    [XmlRoot(ElementName = "DataRow")]
    public class Datarow
    {
        [XmlElement(ElementName = "RowData")]
        public RowData RowData { get; set; }

        [XmlElement(ElementName = "ColData")]
        public List<ColData> ColDataList { get; set; }
    }

    [XmlRoot(ElementName = "RowData")]
    public class RowData
    {
        [XmlAttribute(AttributeName = "rowType")]
        public string rowType { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string value { get; set; }
    }

    [XmlRoot(ElementName = "ColData")]
    public class ColData
    {
        /// <summary>
        /// A cell's colID is only read as text; nothing in these classes matches it to a ColDesc
        /// entry.
        /// </summary>
        [XmlAttribute(AttributeName = "colID")]
        public string colID { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public string value { get; set; }
    }


}
