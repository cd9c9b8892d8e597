/*
 * Serializable import log entry recording the date, status, notes and job of an import, with the
 * file name kept in step with the file path.
 */
using System;
using System.IO;

namespace ImportService.PRIVERIO
{
    [Serializable]
    public class Log
    {
        public DateTime Date { get; set; }
        public ImportStatus Status { get; set; }
        public string FileName { get; set; }
        private string _filePath;
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value;
                // Setting the path rewrites FileName, so "/in/orders.csv" gives "orders.csv" and a
                // null or empty path gives an empty string.
                FileName = string.IsNullOrEmpty(FilePath) ? string.Empty : Path.GetFileName(FilePath);
            }
        }

        public string Notes { get; set; }

        public string JobId { get; set; }
    }
}
