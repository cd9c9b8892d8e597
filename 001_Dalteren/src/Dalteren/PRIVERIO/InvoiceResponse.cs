/*
 * Binds an InvoiceQueryRs XML element for XmlSerializer. Each InvoiceRet child directly under the
 * root, with no wrapper element, becomes one Invoice in Entities, in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("InvoiceQueryRs")]
    public class InvoiceResponse : QueryResponse
    {
        [XmlElement(ElementName = "InvoiceRet")]
        public List<Invoice> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
