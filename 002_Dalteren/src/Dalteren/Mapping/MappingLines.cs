/*
 * Wraps the mapping lines so XML serialization writes each as a repeated MappingLine element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.Mapping
{
    [XmlRoot("MappingLines")]
    public class MappingLines
    {
        [XmlElement("MappingLine")]
        public List<MappingLine> MappingLine { get; set; }

        public MappingLines()
        {
        }
    }
}
