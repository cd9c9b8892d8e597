/*
 * Binds a VehicleQueryRs XML reply into a list of Vehicle records.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("VehicleQueryRs")]
    public class VehicleResponse : QueryResponse
    {
        /// <summary>
        /// Each VehicleRet child adds one item, in document order.
        /// </summary>
        [XmlElement(ElementName = "VehicleRet")]
        public List<Vehicle> Entities { get; set; }

    }
}
