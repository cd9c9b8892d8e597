/*
 * Binds a BillPaymentCreditCardQueryRs XML element for XmlSerializer. Each
 * BillPaymentCreditCardRet child becomes one BillPayment in Entities, the same item class that
 * BillPaymentCheckResponse uses for check payments.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("BillPaymentCreditCardQueryRs")]
    public class BillPaymentCreditCardResponse : QueryResponse
    {
        [XmlElement(ElementName = "BillPaymentCreditCardRet")]
        public List<BillPayment> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
