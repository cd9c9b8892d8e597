/*
 * Records the outcome of one export run, keeping the output file's name in step with its path.
 */
namespace ExportService.PRIVERIO
{
    using System;
    using System.IO;

    public class Log
    {
        private string _filePath;

        public DateTime Date { get; set; }

        public ExportStatus Status { get; set; }

        public string FileName { get; set; }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            // FileName is set again each time the path changes, so a FileName assigned directly is
            // replaced by the next path assignment.
            set
            {
                _filePath = value;
                FileName = string.IsNullOrEmpty(FilePath) ? string.Empty : Path.GetFileName(FilePath);
            }
        }

        public string Notes { get; set; }

        public bool IsLocal { get; set; }
    }
}
