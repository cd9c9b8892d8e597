/*
 * Deserialization target for a vehicle query reply: the VehicleQueryRs root maps to this
 * QueryResponse subclass, and its returned vehicles are collected into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// VehicleResponse
    /// </summary>
    [XmlRoot("VehicleQueryRs")]
    public class VehicleResponse : QueryResponse
    {
        /// <summary>
        /// Each VehicleRet child element becomes one Vehicle entry in document order, with no
        /// wrapper element around them.
        /// </summary>
        private List<Vehicle> _entities;

        /// <summary>
        /// Collection of <see cref="Entities"/>
        /// </summary>
        [XmlElement(ElementName = "VehicleRet")]
        public List<Vehicle> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }
}
