/*
 * Maps a SalesTaxCodeRet element through XmlSerializer. IsTaxable is kept as raw text rather than
 * a bool, so callers must interpret its value; Desc holds the description.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "SalesTaxCodeRet")]
    public class SalesTaxCode : ListEntity
    {
        private string isTaxable;
        private string desc;

        [XmlElement(ElementName = "IsTaxable")]
        public string IsTaxable
        {
            get { return this.isTaxable; }
            set { this.isTaxable = value; }
        }

        [XmlElement(ElementName = "Desc")]
        public string Desc
        {
            get { return this.desc; }
            set { this.desc = value; }
        }
    }
}
