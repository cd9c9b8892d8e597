using System;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Request describing the file to parse
    /// </summary>
    public class FileParserRequest
    {
        /// <summary>
        /// Path to parse the file
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// Boolean value to parse all rows
        /// </summary>
        public bool AllRowsData { get; set; }
        /// <summary>
        /// Type of file
        /// </summary>
        public FileType Type { get; set; }
        /// <summary>
        /// Sheet number to parse in excel file
        /// </summary>
        public int SheetNumber { get; set; }
        /// <summary>
        /// Sheet name to parse in excel file
        /// </summary>
        public string SheetName { get; set; }
        /// <summary>
        /// Date format
        /// </summary>
        public string DateFormat { get; set; }
        /// <summary>
        /// Type of entity
        /// </summary>
        public EntityType Entity { get; set; }
    }
}
