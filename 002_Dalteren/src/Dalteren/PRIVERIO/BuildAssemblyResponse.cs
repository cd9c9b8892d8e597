/*
 * Deserialization target for a build assembly query reply: the serializer maps the
 * BuildAssemblyQueryRs root onto this QueryResponse subclass and gathers every returned record
 * into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// BuildAssemblyResponse
    /// </summary>
    [XmlRoot("BuildAssemblyQueryRs")]
    public class BuildAssemblyResponse : QueryResponse
    {
        /// <summary>
        /// Each BuildAssemblyRet child element becomes one entry, in document order, with no
        /// wrapper element.
        /// </summary>
        private List<BuildAssembly> _entities;

        /// <summary>
        /// Collection of <see cref="Entities"/>
        /// </summary>
        [XmlElement(ElementName = "BuildAssemblyRet")]
        public List<BuildAssembly> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }
}
