/*
 * Describes one entry in an import schedule's history: when it happened, its ImportStatus, the
 * file and job it concerns, and free-text notes. It is kept as a [Serializable] record of private
 * fields.
 */
using System;
using System.IO;

namespace ImportService.PRIVERIO
{
    [Serializable]
    public class Log
    {
        private DateTime date;
        private ImportStatus status;
        private string fileName;
        private string _filePath;
        private string notes;
        private string jobId;

        public DateTime Date
        {
            get
            {
                return date;
            }

            set
            {
                date = value;
            }
        }

        public ImportStatus Status
        {
            get
            {
                return status;
            }

            set
            {
                status = value;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }

            set
            {
                _filePath = value;
                // Keeps FileName in step with the path, so C:\In\orders.csv gives orders.csv, and
                // a null or empty path clears it to an empty string. Setting FileName directly
                // afterwards overrides this, so set FilePath last when both are given.
                FileName = string.IsNullOrEmpty(FilePath) ? string.Empty : Path.GetFileName(FilePath);
            }
        }

        public string Notes
        {
            get
            {
                return notes;
            }

            set
            {
                notes = value;
            }
        }

        public string JobId
        {
            get
            {
                return jobId;
            }

            set
            {
                jobId = value;
            }
        }
    }
}
