/*
 * Binds a CreditCardChargeQueryRs XML element for XmlSerializer. Each CreditCardChargeRet child
 * that sits directly under the root becomes one CreditCardCharge in Entities, and document order
 * is kept.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("CreditCardChargeQueryRs")]
    public class CreditCardChargeResponse : QueryResponse
    {
        [XmlElement(ElementName = "CreditCardChargeRet")]
        public List<CreditCardCharge> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
