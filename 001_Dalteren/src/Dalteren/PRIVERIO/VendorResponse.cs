/*
 * Binds a VendorQueryRs XML reply into a list of Vendor records.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("VendorQueryRs")]
    public class VendorResponse : QueryResponse
    {
        /// <summary>
        /// Each VendorRet child becomes one item, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "VendorRet")]
        public List<Vendor> Entities { get; set; }
    }
}
