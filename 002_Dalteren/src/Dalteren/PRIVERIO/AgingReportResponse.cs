/*
 * Deserialization target for an aging report query reply: the serializer maps the
 * AgingReportQueryRs root onto this QueryResponse subclass and collects its reports into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// AgingReportResponse
    /// </summary>
    [XmlRoot("AgingReportQueryRs")]
    public class AgingReportResponse : QueryResponse
    {
        /// <summary>
        /// Each ReportRet child becomes one Report entry, in document order, with no wrapper
        /// element around them.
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
