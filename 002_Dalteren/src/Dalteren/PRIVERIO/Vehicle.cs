/*
 * Maps a VehicleRet element; its Desc child fills Description.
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
