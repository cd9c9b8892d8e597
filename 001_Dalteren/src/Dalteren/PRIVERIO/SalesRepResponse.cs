/*
 * Binds a SalesRepQueryRs XML reply and collects its SalesRep records.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("SalesRepQueryRs")]
    public class SalesRepResponse : QueryResponse
    {
        /// <summary>
        /// Each SalesRepRet child becomes one item, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "SalesRepRet")]
        public List<SalesRep> Entities { get; set; }
    }
}
