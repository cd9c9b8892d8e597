/*
 * Binds a BuildAssemblyQueryRs XML reply and gathers its BuildAssembly records for XmlSerializer.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("BuildAssemblyQueryRs")]
    public class BuildAssemblyResponse : QueryResponse
    {
        /// <summary>
        /// Repeated BuildAssemblyRet children fill the list directly, one item each.
        /// </summary>
        [XmlElement(ElementName = "BuildAssemblyRet")]
        public List<BuildAssembly> Entities { get; set; }
    }
}
