/*
 * Binds an AgingReportQueryRs XML reply for XmlSerializer and collects its reports.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("AgingReportQueryRs")]
    public class AgingReportResponse : QueryResponse
    {
        /// <summary>
        /// Each repeated ReportRet child maps to one list item, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "ReportRet")]
        public List<Report> Entities { get; set; }
    }
}
