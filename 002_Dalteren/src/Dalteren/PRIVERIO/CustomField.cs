/*
 * Maps a DataExtRet element to and from objects through XmlSerializer. It carries a custom field's
 * owner, ID, name, type, value and format string, plus IDs that exist only in memory.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRootAttribute("DataExtRet")]
    public class CustomField : QBEntity
    {
        [XmlElement(ElementName = "OwnerID")]
        public string OwnerID { get; set; }
        [XmlElement(ElementName = "DataExtID")]
        public string FieldID { get; set; }
        [XmlElement(ElementName = "DataExtName")]
        public string Name { get; set; }
        [XmlElement(ElementName = "DataExtType")]
        public string FieldType { get; set; }
        [XmlElement(ElementName = "AssignToObject")]
        public List<string> AssignToObject { get; set; }
        [XmlElement(ElementName = "DataExtValue")]
        public string FieldValue { get; set; }
        [XmlElement(ElementName = "DataExtFormatString")]
        public string FieldFormateString { get; set; }
        [XmlIgnore]
        public string DefMacroID { get; set; }
        [XmlIgnore]
        public string LinkedEntityID { get; set; }
        [XmlIgnore]
        public string RequestId { get; set; }
        /// <summary>
        /// This list has no XmlElement attribute, so it is written inside a CustomFields wrapper
        /// element; the constructor starts it empty rather than null.
        /// </summary>
        public List<CustomField> CustomFields { get; set; }
        public CustomField()
        {
            this.CustomFields = new List<CustomField>();
        }
    }
}
