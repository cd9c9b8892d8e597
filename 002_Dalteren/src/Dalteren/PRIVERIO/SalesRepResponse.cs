/*
 * Deserialization target for a sales rep query reply: the SalesRepQueryRs root maps to this
 * QueryResponse subclass, and its returned records are collected into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// SalesRepResponse
    /// </summary>
    [XmlRoot("SalesRepQueryRs")]
    public class SalesRepResponse : QueryResponse
    {
        /// <summary>
        /// Each SalesRepRet child element becomes one SalesRep entry in document order, with no
        /// wrapper element.
        /// </summary>
        private List<SalesRep> _entities;

        /// <summary>
        /// Collection of <see cref="Entities"/>
        /// </summary>
        [XmlElement(ElementName = "SalesRepRet")]
        public List<SalesRep> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }
}
