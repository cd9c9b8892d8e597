/*
 * Binds a ClassQueryRs XML reply into a list of QBClass records.
 */
using PRIVERIO.QuickBooks.Field;
using log4net;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ClassQueryRs")]
    public class ClassResponse : QueryResponse
    {
        /// <summary>
        /// Each ClassRet child becomes one item, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "ClassRet")]
        public List<QBClass> Entities { get; set; }
    }
}
