/*
 * Maps a ReportRet XML element into a report header, column descriptions, row data and custom
 * fields, using XmlSerializer attributes on pass-through properties. Report holds the repeated
 * ColDesc and DataExtRet elements directly as lists. Its DataRow elements are wrapped in a
 * separate ReportData object that matches the ReportData child element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "ReportRet")]
    public class Report : QBEntity
    {
        private string reportTitle;
        private string reportSubtitle;
        private string reportBasis;
        /// <summary>
        /// The counts are ints: a missing element leaves 0, while text that is not an integer makes
        /// XmlSerializer throw during deserialization.
        /// </summary>
        private int numRows;
        private int numColumns;
        private int numColTitleRows;
        private List<ColDesc> colDescList;
        private ReportData reportData;
        private List<CustomField> customFields;

        [XmlElement(ElementName = "ReportTitle")]
        public string ReportTitle
        {
            get { return this.reportTitle; }
            set { this.reportTitle = value; }
        }

        [XmlElement(ElementName = "ReportSubtitle")]
        public string ReportSubtitle
        {
            get { return this.reportSubtitle; }
            set { this.reportSubtitle = value; }
        }

        [XmlElement(ElementName = "ReportBasis")]
        public string ReportBasis
        {
            get { return this.reportBasis; }
            set { this.reportBasis = value; }
        }

        [XmlElement(ElementName = "NumRows")]
        public int NumRows
        {
            get { return this.numRows; }
            set { this.numRows = value; }
        }

        [XmlElement(ElementName = "NumColumns")]
        public int NumColumns
        {
            get { return this.numColumns; }
            set { this.numColumns = value; }
        }

        [XmlElement(ElementName = "NumColTitleRows")]
        public int NumColTitleRows
        {
            get { return this.numColTitleRows; }
            set { this.numColTitleRows = value; }
        }

        /// <summary>
        /// XmlElement on a list means each ColDesc child is read as one list item, with no wrapping
        /// collection element.
        /// </summary>
        [XmlElement(ElementName = "ColDesc")]
        public List<ColDesc> ColDescList
        {
            get { return this.colDescList; }
            set { this.colDescList = value; }
        }

        [XmlElement(ElementName = "ReportData")]
        public ReportData ReportData
        {
            get { return this.reportData; }
            set { this.reportData = value; }
        }

        /// <summary>
        /// Custom fields come from repeated DataExtRet elements placed directly inside ReportRet.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields
        {
            get { return this.customFields; }
            set { this.customFields = value; }
        }
    }

    [XmlRoot(ElementName = "ReportData")]
    public class ReportData
    {
        private List<Datarow> dataRowList;

        /// <summary>
        /// Rows are the repeated DataRow children of ReportData, kept in document order.
        /// </summary>
        [XmlElement(ElementName = "DataRow")]
        public List<Datarow> DataRowList
        {
            get { return this.dataRowList; }
            set { this.dataRowList = value; }
        }
    }
}
