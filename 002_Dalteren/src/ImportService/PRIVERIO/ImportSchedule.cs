using System;
using System.Linq;

namespace ImportService.PRIVERIO
{
    /// <summary>
    /// Serializable, so every member type, including MappingConfig and Log, must be serializable
    /// too.
    /// </summary>
    [Serializable]
    public class ImportSchedule
    {
        /// <summary>
        /// Serial Number of the Import Schedule
        /// </summary>
        public int SerialNO { get; set; }

        /// <summary>
        /// Summary of the Import Schedule
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// Name of the PRIVERIO Entity
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// Mapping Configuration Object
        /// </summary>
        public Dalteren.Mapping.MappingConfig MappingConfig { get; set; }

        /// <summary>
        /// Company file Path of the Quickbook Company
        /// </summary>
        public string CompanyFilePath { get; set; }

        /// <summary>
        /// Quickbook account associated with the Company File Path.
        /// </summary>
        public string QuickbookAccount
        {
            // The file name up to its first dot. For example, "C:\\Data\\Acme.Co.qbw" gives
            // "Acme". Only the platform separator is split on, so a path using '/' on Windows
            // returns everything before the first dot.
            get
            {
                // Null or empty gives an empty string, never null.
                if (!string.IsNullOrEmpty(CompanyFilePath))
                    return CompanyFilePath.Split(System.IO.Path.DirectorySeparatorChar).Last().Split('.')[0];
                return string.Empty;
            }
        }

        /// <summary>
        /// Frequency of the Import Schedule
        /// </summary>
        public string Frequency { get; set; }

        /// <summary>
        /// Cron  Expression of the import schedule
        /// </summary>
        public string CronExpression { get; set; }

        /// <summary>
        /// Schedule Created time
        /// </summary>
        public DateTime? ScheduleCreatedTime { get; set; }

        /// <summary>
        /// Automation Name
        /// </summary>
        public string AutomationName { get; set; }

        /// <summary>
        /// Id of the Import Schedule
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Interface File Path
        /// </summary>
        public string Folder { get; set; }

        /// <summary>
        /// Gets the folder name for the interface
        /// </summary>
        public string FolderName
        {
            // DirectoryInfo.Name is the last path segment, e.g. "C:\\In\\Orders" gives "Orders".
            // Invalid path characters can make it throw.
            get
            {
                if (!string.IsNullOrEmpty(Folder))
                    return new System.IO.DirectoryInfo(Folder).Name;
                return string.Empty;
            }
        }

        /// <summary>
        /// Import Schedule Status
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Import Schedule Logs
        /// </summary>
        public System.Collections.Generic.List<Log> Logs { get; set; }

        /// <summary>
        /// Indicates whether duplicate files should be processed.
        /// </summary>
        public bool ProcessDublicateFiles { get; set; }
    }
}
