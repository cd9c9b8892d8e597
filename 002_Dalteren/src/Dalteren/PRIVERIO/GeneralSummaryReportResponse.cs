/*
 * Deserialization target for a general summary report query reply: the GeneralSummaryReportQueryRs
 * root maps to this QueryResponse subclass, and its reports are gathered into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// GeneralSummaryReportResponse
    /// </summary>
    [XmlRoot("GeneralSummaryReportQueryRs")]
    public class GeneralSummaryReportResponse : QueryResponse
    {
        /// <summary>
        /// Each ReportRet child becomes one Report, the same shape the aging and custom detail
        /// responses read.
        /// </summary>
        private List<Report> _entities;

        /// <summary>
        /// Collection of <see cref="Entities"/>
        /// </summary>
        [XmlElement(ElementName = "ReportRet")]
        public List<Report> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }
}
