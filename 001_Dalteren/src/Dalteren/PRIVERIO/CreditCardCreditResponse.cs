/*
 * Binds a CreditCardCreditQueryRs XML element for XmlSerializer. Each CreditCardCreditRet child
 * that sits directly under the root becomes one CreditCardCredit in Entities, and document order
 * is kept.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("CreditCardCreditQueryRs")]
    public class CreditCardCreditResponse : QueryResponse
    {
        [XmlElement(ElementName = "CreditCardCreditRet")]
        public List<CreditCardCredit> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
