/*
 * Deserialization target for a vendor query reply: the VendorQueryRs root maps to this
 * QueryResponse subclass, and its returned vendors are collected into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// VendorResponse
    /// </summary>
    [XmlRoot("VendorQueryRs")]
    public class VendorResponse : QueryResponse
    {
        /// <summary>
        /// Each VendorRet child element becomes one Vendor entry in document order, with no wrapper
        /// element around them.
        /// </summary>
        private List<Vendor> _entities;

        /// <summary>
        /// Collection of <see cref="Entities"/>
        /// </summary>
        [XmlElement(ElementName = "VendorRet")]
        public List<Vendor> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }
}
