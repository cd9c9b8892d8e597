/*
 * Holds one mapping row as plain get/set properties for XML serialization, with MappingLines as
 * the root element that wraps a list of rows.
 */
using System.Xml.Serialization;
namespace Dalteren.Mapping
{

    [XmlRoot(ElementName = "MappingLines")]
    public class MappingLines
    {
        /// <summary>
        /// Each list item is written as a repeated MappingLine element directly under the
        /// MappingLines root, with no extra wrapper element.
        /// </summary>
        [XmlElement(ElementName = "MappingLine")]
        public System.Collections.Generic.List<MappingLine> MappingLine { get; set; }
    }
    [System.Serializable]
    [XmlRoot(ElementName = "MappingLine")]
    public class MappingLine : System.ICloneable
    {
        public MappingType Type { get; set; }

        public string LineGroup { get; set; }

        public string Key { get; set; }

        public string Display { get; set; }

        public bool HideImport { get; set; }

        public bool HideExport { get; set; }

        public string FileHeader { get; set; }

        public string FileHeader2 { get; set; }

        public string CustomFunction { get; set; }

        public string Input1 { get; set; }

        public string Input2 { get; set; }

        public string Input3 { get; set; }

        public string ToolTip { get; set; }

        public bool Selected { get; set; }
        /// <summary>
        /// Shallow copy through MemberwiseClone: each property value is carried over as is into a
        /// new MappingLine.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public MappingLine()
        {
        }

        /// <summary>
        /// Display starts out equal to fileHeader, and Type is set to MULTI_LINE; every other
        /// property keeps its default.
        /// </summary>
        public MappingLine(string key, string fileHeader)
        {
            this.Key = key;
            this.FileHeader = fileHeader;
            this.Display = fileHeader;
            this.Type = MappingType.MULTI_LINE;
        }
    }
}
