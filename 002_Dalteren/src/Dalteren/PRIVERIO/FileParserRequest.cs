/*
 * Carries the inputs for parsing one file: its path, file type, sheet number or name, date format
 * and target entity.
 */
using System;

namespace Dalteren.PRIVERIO
{
    public class FileParserRequest
    {
        public string Path { get; set; }
        public bool AllRowsData { get; set; }
        public FileType Type { get; set; }
        public int SheetNumber { get; set; }
        public string SheetName { get; set; }
        public string DateFormat { get; set; }
        public EntityType Entity { get; set; }       
    }
}
