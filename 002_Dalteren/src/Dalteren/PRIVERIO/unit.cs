/*
 * Maps a unit element with Name and Abbreviation children onto two strings for XmlSerializer, with
 * no checks on either value.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml;
    using System.Xml.Serialization;

    public class Unit
    {
        private string name;
        private string abbvr;
        [XmlElement(ElementName = "Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        [XmlElement(ElementName = "Abbreviation")]
        public string Abbreviation
        {
            get { return abbvr; }
            set { abbvr = value; }
        }
    }
}
