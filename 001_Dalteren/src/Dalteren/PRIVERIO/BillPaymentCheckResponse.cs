/*
 * Binds a BillPaymentCheckQueryRs XML element for XmlSerializer. Each BillPaymentCheckRet child
 * directly under the root, with no wrapper element, becomes one BillPayment in Entities, in
 * document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("BillPaymentCheckQueryRs")]
    public class BillPaymentCheckResponse : QueryResponse
    {
        [XmlElement(ElementName = "BillPaymentCheckRet")]
        public List<BillPayment> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
