/*
 * XML-serializable definition of a custom data extension field, holding its owner, identifier,
 * name, type and assigned object as string elements.
 */
namespace ImportService.PRIVERIO
{
    using System.Xml.Serialization;

    public class DataExt
    {
        [XmlElement(ElementName = "OwnerID")]
        public string OwnerID { get; set; }

        /// <summary>
        /// The Field-named properties keep the DataExt element names, so renaming a property leaves
        /// the XML unchanged.
        /// </summary>
        [XmlElement(ElementName = "DataExtID")]
        public string FieldID { get; set; }

        [XmlElement(ElementName = "DataExtName")]
        public string FieldName { get; set; }

        [XmlElement(ElementName = "DataExtType")]
        public string FieldType { get; set; }

        [XmlElement(ElementName = "AssignToObject")]
        public string AssignToObject { get; set; }
    }

}
