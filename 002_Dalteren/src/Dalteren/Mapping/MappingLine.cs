/*
 * Holds one row of a mapping: the key it fills, the file headers it reads, its display text,
 * import and export visibility flags, an optional custom function with up to three inputs, a
 * tooltip and a selection flag; it serializes to XML and can be shallow-copied.
 */
using System;
using System.Xml.Serialization;

namespace Dalteren.Mapping
{
    [Serializable()]
    [XmlRoot("MappingLine")]
    public class MappingLine : ICloneable
    {
        public MappingType Type { get; set; }

        public string LineGroup { get; set; }

        public string Key { get; set; }

        public string Display { get; set; }

        public bool HideImport { get; set; } = false;

        public bool HideExport { get; set; } = false;

        public string FileHeader { get; set; }

        public string FileHeader2 { get; set; }

        public string CustomFunction { get; set; }

        public string Input1 { get; set; }

        public string Input2 { get; set; }

        public string Input3 { get; set; }

        public string ToolTip { get; set; }

        public bool Selected { get; set; } = false;

        public MappingLine()
        {
        }

        /// <summary>
        /// Builds a multi-line mapping whose display text starts out equal to the file header it
        /// reads.
        /// </summary>
        public MappingLine(string key, string fileHeader)
        {
            this.Key = key;
            this.FileHeader = fileHeader;
            this.Display = fileHeader;
            this.Type = MappingType.MULTI_LINE;
        }

        /// <summary>
        /// MemberwiseClone gives a shallow copy; string members are shared references, which is
        /// harmless because strings are immutable.
        /// </summary>
        public object Clone()
        {
            return (MappingLine)this.MemberwiseClone();
        }
    }
}
