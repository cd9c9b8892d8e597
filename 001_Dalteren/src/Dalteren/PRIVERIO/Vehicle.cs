/*
 * Maps a VehicleRet element, reading its Desc child into Description.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "VehicleRet")]
    public class Vehicle : ListEntity
    {
        [XmlElement(ElementName = "Desc")]
        public string Description { get; set; }
    }
}
