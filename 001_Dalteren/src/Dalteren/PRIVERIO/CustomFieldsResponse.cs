/*
 * Binds a DataExtDefQueryRs XML element for XmlSerializer. Each DataExtDefRet child under the root
 * becomes one CustomField in Entities, so the XML names differ from the class and item names.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("DataExtDefQueryRs")]
    public class CustomFieldsResponse : QueryResponse
    {
        [XmlElement(ElementName = "DataExtDefRet")]
        public List<CustomField> Entities
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
    }
}
