/*
 * Binds an EntityQueryRs XML element for XmlSerializer that carries two kinds of record.
 * CustomerRet children fill CustomerEntities, and VendorRet children fill VendorEntities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("EntityQueryRs")]
    public class EntityResponse : QueryResponse
    {
        [XmlElement(ElementName = "CustomerRet")]
        public List<Customer> CustomerEntities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// QBQueryResponse.GetQBList appends CustomerEntities before VendorEntities, so in its
        /// merged list the customers of one response always come ahead of that response's vendors.
        /// </summary>
        [XmlElement(ElementName = "VendorRet")]
        public List<Vendor> VendorEntities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
