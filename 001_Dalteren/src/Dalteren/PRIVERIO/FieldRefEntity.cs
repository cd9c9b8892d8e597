/*
 * Holds the common reference fields (name, full name, list ID and active flag) that map to XML
 * elements, and keeps extra data only in memory. Only these four properties are written or read by
 * XmlSerializer. The remaining properties are marked XmlIgnore, so their values are lost on a
 * serialize and deserialize round trip. Other classes in this namespace use this class as a base
 * type and also as the type of nested account, tax code and vendor references.
 */
using Dalteren.PRIVERIO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldRefEntity : QBEntity
    {
        public FieldRefEntity()
        {
        }

        string name;
        [XmlElement(ElementName = "Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        string fullName;
        [XmlElement(ElementName = "FullName")]
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        string listId;
        [XmlElement(ElementName = "ListID")]
        public string ListID
        {
            get { return listId; }
            set { listId = value; }
        }

        /// <summary>
        /// The value is stored as a string, so any text assigned here is written as is instead of
        /// as a parsed boolean.
        /// </summary>
        string isActive;
        [XmlElement(ElementName = "IsActive")]
        public string IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// The field has no initializer, so it stays null until a list is assigned.
        /// </summary>
        List<CustomField> isField;
        [XmlIgnore]
        public List<CustomField> CustomFields
        {
            get { return isField; }
            set { isField = value; }
        }

        string emailAddr;
        [XmlIgnore]
        public string EmailAddr
        {
            get { return emailAddr; }
            set { emailAddr = value; }
        }

        string priLvlRef;
        [XmlIgnore]
        public string PriceLevelRef
        {
            get { return priLvlRef; }
            set { priLvlRef = value; }
        }

        string exgRate;
        [XmlIgnore]
        public string ExgRate
        {
            get { return exgRate; }
            set { exgRate = value; }
        }

        FieldAddr addr;
        [XmlIgnore]
        public FieldAddr Addr
        {
            get { return addr; }
            set { addr = value; }
        }

    }
}
