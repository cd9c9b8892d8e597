/*
 * Deserializes an OtherNameRet element. It adds that record's contact details to the shared list
 * fields of ListEntity. Every value except the address stays as element text. Property names match
 * the element names, except for the address noted below.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Maps one OtherNameRet element.
    /// </summary>
    [XmlRoot(ElementName = "OtherNameRet")]
    public class OtherName : ListEntity
    {
        /// <summary>
        /// CompanyName and the person-name parts below are separate elements, and none is built
        /// from another here.
        /// </summary>
        [XmlElement(ElementName = "CompanyName")]
        public string CompanyName { get; set; }

        [XmlElement(ElementName = "Salutation")]
        public string Salutation { get; set; }

        [XmlElement(ElementName = "FirstName")]
        public string FirstName { get; set; }

        [XmlElement(ElementName = "MiddleName")]
        public string MiddleName { get; set; }

        [XmlElement(ElementName = "LastName")]
        public string LastName { get; set; }

        /// <summary>
        /// The element is named OtherNameAddress, not Address, and it maps onto a nested FieldAddr
        /// object.
        /// </summary>
        [XmlElement(ElementName = "OtherNameAddress")]
        public FieldAddr Address { get; set; }

        [XmlElement(ElementName = "Phone")]
        public string Phone { get; set; }

        [XmlElement(ElementName = "AltPhone")]
        public string AltPhone { get; set; }

        [XmlElement(ElementName = "Fax")]
        public string Fax { get; set; }

        /// <summary>
        /// Stored as given, with no format check.
        /// </summary>
        [XmlElement(ElementName = "Email")]
        public string Email { get; set; }

        [XmlElement(ElementName = "Contact")]
        public string Contact { get; set; }

        [XmlElement(ElementName = "AltContact")]
        public string AltContact { get; set; }

        [XmlElement(ElementName = "AccountNumber")]
        public string AccountNumber { get; set; }

        /// <summary>
        /// Free text, read as it stands.
        /// </summary>
        [XmlElement(ElementName = "Notes")]
        public string Notes { get; set; }
    }
}
