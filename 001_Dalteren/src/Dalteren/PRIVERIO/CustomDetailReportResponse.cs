/*
 * Binds a CustomDetailReportQueryRs XML reply and holds its reports as Report items.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("CustomDetailReportQueryRs")]
    public class CustomDetailReportResponse : QueryResponse
    {
        /// <summary>
        /// Uses the same ReportRet element and Report type as the aging and summary replies.
        /// </summary>
        [XmlElement(ElementName = "ReportRet")]
        public List<Report> Entities { get; set; }
    }
}
