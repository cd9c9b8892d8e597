/*
 * Maps a UnitOfMeasureSetRet XML element to an object with XmlSerializer. XmlRoot gives the root
 * element that name even though the class name differs. BaseUnit is a nested child element with
 * its own Name and Abbreviation.
 */
using System.Xml.Serialization;

namespace PRIVERIO.QuickBooks.Field
{
    [XmlRoot("UnitOfMeasureSetRet")]
    public class FieldUnitOfMeasureSet
    {
        private string _name;
        private string _listID;
        private string _isActive;
        private BaseUnit _baseUnit;

        [XmlElement(ElementName = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement(ElementName = "ListID")]
        public string ListID
        {
            get { return _listID; }
            set { _listID = value; }
        }

        /// <summary>
        /// The value is kept as raw text rather than a bool, so the element's text is passed
        /// through unchanged.
        /// </summary>
        [XmlElement(ElementName = "IsActive")]
        public string IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        [XmlElement(ElementName = "BaseUnit")]
        public BaseUnit BaseUnit
        {
            get { return _baseUnit; }
            set { _baseUnit = value; }
        }
    }

    /// <summary>
    /// This type has no XmlRoot attribute, because it appears only as the BaseUnit child named by
    /// the property above.
    /// </summary>
    public class BaseUnit
    {
        private string _name;
        private string _abbreviation;

        [XmlElement(ElementName = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlElement(ElementName = "Abbreviation")]
        public string Abbreviation
        {
            get { return _abbreviation; }
            set { _abbreviation = value; }
        }
    }
}
