/*
 * Binds a CheckQueryRs XML element for XmlSerializer. Each CheckRet child that sits directly under
 * the root becomes one Check in Entities, and document order is kept.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("CheckQueryRs")]
    public class CheckResponse : QueryResponse
    {
        [XmlElement(ElementName = "CheckRet")]
        public List<Check> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
