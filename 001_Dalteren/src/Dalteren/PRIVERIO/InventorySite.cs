/*
 * Maps an InventorySiteRet element onto a site record that adds a parent site reference, contact
 * fields and two address blocks to the fields inherited from ListEntity.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "InventorySiteRet")]
    public class InventorySite : ListEntity
    {
        [XmlElement(ElementName = "ParentSiteRef")]
        public FieldRefEntity ParentSite { get; set; }

        /// <summary>
        /// The property name differs from its element, so XML lookups must use SiteDesc, not
        /// Description.
        /// </summary>
        [XmlElement(ElementName = "SiteDesc")]
        public string Description { get; set; }

        [XmlElement(ElementName = "Contact")]
        public string Contact { get; set; }

        [XmlElement(ElementName = "Phone")]
        public string Phone { get; set; }

        [XmlElement(ElementName = "Fax")]
        public string Fax { get; set; }

        [XmlElement(ElementName = "Email")]
        public string Email { get; set; }

        [XmlElement(ElementName = "SiteAddress")]
        public FieldAddr SiteAddr { get; set; }

        [XmlElement(ElementName = "SiteAddressBlock")]
        public FieldAddr SiteAddrBlock { get; set; }
    }
}
