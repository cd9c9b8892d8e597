/*
 * Deserialization target for an item sites query reply: the ItemSitesQueryRs root maps to this
 * QueryResponse subclass, and its returned records are collected into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// ItemSitesResponse
    /// </summary>
    [XmlRoot("ItemSitesQueryRs")]
    public class ItemSitesResponse : QueryResponse
    {
        /// <summary>
        /// Each ItemSitesRet child element becomes one entry in document order, with no wrapper
        /// element around them.
        /// </summary>
        private List<ItemSites> _entities;

        /// <summary>
        /// Collection of <see cref="Entities"/>
        /// </summary>
        [XmlElement(ElementName = "ItemSitesRet")]
        public List<ItemSites> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }
}
