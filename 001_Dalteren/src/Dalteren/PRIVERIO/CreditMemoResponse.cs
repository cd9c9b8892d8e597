/*
 * Binds a CreditMemoQueryRs XML element for XmlSerializer. Each CreditMemoRet child that sits
 * directly under the root, with no wrapper element, becomes one CreditMemo in Entities, in
 * document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("CreditMemoQueryRs")]
    public class CreditMemoResponse : QueryResponse
    {
        [XmlElement(ElementName = "CreditMemoRet")]
        public List<CreditMemo> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
