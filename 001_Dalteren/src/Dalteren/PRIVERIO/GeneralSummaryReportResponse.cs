/*
 * Binds a GeneralSummaryReportQueryRs XML reply into Report items.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("GeneralSummaryReportQueryRs")]
    public class GeneralSummaryReportResponse : QueryResponse
    {
        /// <summary>
        /// Only the root name differs from the other report replies, so ReportRet items map the
        /// same way.
        /// </summary>
        [XmlElement(ElementName = "ReportRet")]
        public List<Report> Entities { get; set; }
    }
}
