/*
 * Binds an ItemSitesQueryRs XML reply and collects its ItemSites records.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemSitesQueryRs")]
    public class ItemSitesResponse : QueryResponse
    {
        /// <summary>
        /// Each ItemSitesRet child adds one item, in document order.
        /// </summary>
        [XmlElement(ElementName = "ItemSitesRet")]
        public List<ItemSites> Entities { get; set; }

    }
}
