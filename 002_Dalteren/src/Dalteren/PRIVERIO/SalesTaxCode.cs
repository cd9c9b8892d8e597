/*
 * Maps a SalesTaxCodeRet element onto a ListEntity with a description and an IsTaxable flag, both
 * kept as raw text.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "SalesTaxCodeRet")]
    public class SalesTaxCode : ListEntity
    {
        [XmlElement(ElementName = "IsTaxable")]
        public string IsTaxable { get; set; }

        [XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }

    }

}
