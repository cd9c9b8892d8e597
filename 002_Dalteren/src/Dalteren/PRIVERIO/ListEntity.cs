/*
 * Declares the elements that every list record shares. Each XmlRoot class deriving from it
 * therefore reads ListID, the names, the active flag, the parent reference and the custom fields
 * without redeclaring them. It derives in turn from QBEntity. Timestamps, flags and the sublevel
 * stay as raw element text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Shared fields for every list record; these elements are inherited by each derived Ret root.
    /// </summary>
    public class ListEntity : QBEntity
    {
        [XmlElement(ElementName = "ListID")]
        public string ListID { get; set; }

        [XmlElement(ElementName = "TimeCreated")]
        public string TimeCreated { get; set; }

        [XmlElement(ElementName = "TimeModified")]
        public string TimeModified { get; set; }

        [XmlElement(ElementName = "EditSequence")]
        public string EditSequence { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "FullName")]
        public string FullName { get; set; }

        [XmlElement(ElementName = "IsActive")]
        public string IsActive { get; set; }

        /// <summary>
        /// ParentRef is read into a nested FieldRefEntity, and this stays null when that element is
        /// absent.
        /// </summary>
        [XmlElement(ElementName = "ParentRef")]
        public FieldRefEntity Parent { get; set; }

        [XmlElement(ElementName = "Sublevel")]
        public string Sublevel { get; set; }

        /// <summary>
        /// Not serialized; it holds only values that code assigns after reading.
        /// </summary>
        [XmlIgnore]
        public string RequestId { get; set; }

        /// <summary>
        /// Each DataExtRet element under the record adds one CustomField to this list, with no
        /// wrapper element.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields { get; set; }
    }
}
