/*
 * Binds a SalesTaxCodeQueryRs XML element for XmlSerializer. Each SalesTaxCodeRet child becomes
 * one SalesTaxCode in Entities, which GetQBList appends for EntityType.SalesTaxCode.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("SalesTaxCodeQueryRs")]
    public class SalesTaxCodeResponse : QueryResponse
    {
        [XmlElement(ElementName = "SalesTaxCodeRet")]
        public List<SalesTaxCode> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
