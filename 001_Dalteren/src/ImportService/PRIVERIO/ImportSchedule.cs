/*
 * Holds the settings and run history of one scheduled import as a serializable record: the entity
 * and mapping to import with, the company file and source folder to use, how and when it runs,
 * whether it is enabled, and the Log entries of past runs. Almost every property is a plain
 * pass-through to its private field, with no checks or defaults. QuickbookAccount and FolderName
 * are computed on each read from CompanyFilePath and Folder and are not stored, so they follow
 * those properties without any update step.
 */
namespace ImportService.PRIVERIO
{
    #region System Imports

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using Dalteren.Mapping;
    #endregion System Imports
    /// <summary>
    /// Because of [Serializable], runtime serialization writes the private fields rather than the
    /// properties, so every field type, including Log and MappingConfig, has to be serializable
    /// too, and renaming a field changes the stored form.
    /// </summary>
    [Serializable]
    public class ImportSchedule
    {
        private int serialNo;
        private string summary;
        private string entityName;
        private Dalteren.Mapping.MappingConfig mappingConfig;
        private string companyFilePath;
        private string frequency;
        private string cronExpression;
        private DateTime time;
        /// <summary>
        /// Stays null until assigned, unlike the non-nullable time field, which starts at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? scheduleCreatedTime;
        private string automationName;
        private string id;
        private string folder;
        private bool enabled;
        /// <summary>
        /// Stays null until a list is assigned; nothing in this class creates one.
        /// </summary>
        private List<Log> logs;
        private bool processDublicateFiles;

        public int SerialNO
        {
            get
            {
                return serialNo;
            }

            set
            {
                serialNo = value;
            }
        }

        public string Summary
        {
            get
            {
                return summary;
            }

            set
            {
                summary = value;
            }
        }

        public string EntityName
        {
            get
            {
                return entityName;
            }

            set
            {
                entityName = value;
            }
        }

        public MappingConfig MappingConfig
        {
            get
            {
                return mappingConfig;
            }

            set
            {
                mappingConfig = value;
            }
        }

        public string CompanyFilePath
        {
            get
            {
                return companyFilePath;
            }

            set
            {
                companyFilePath = value;
            }
        }

        public string QuickbookAccount
        {
            get
            {
                // Takes the last path segment and keeps the text before its first dot; with
                // backslash as the separator, C:\Data\Main.Ledger.dat gives Main. A null or empty
                // path gives an empty string instead of throwing, and a file name that starts with
                // a dot also gives an empty string.
                if (!string.IsNullOrEmpty(CompanyFilePath))
                    return CompanyFilePath.Split(Path.DirectorySeparatorChar).Last().Split('.')[0];
                else
                    return string.Empty;
            }
        }

        public string Frequency
        {
            get
            {
                return frequency;
            }

            set
            {
                frequency = value;
            }
        }

        /// <summary>
        /// Stored as given; nothing here checks it or rebuilds it when Time or Frequency changes.
        /// </summary>
        public string CronExpression
        {
            get
            {
                return cronExpression;
            }

            set
            {
                cronExpression = value;
            }
        }

        /// <summary>
        /// The time of day of a daily run; the cron expression is built from it when the schedule
        /// is saved.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return time;
            }

            set
            {
                time = value;
            }
        }

        public DateTime? ScheduleCreatedTime
        {
            get
            {
                return scheduleCreatedTime;
            }

            set
            {
                scheduleCreatedTime = value;
            }
        }

        public string AutomationName
        {
            get
            {
                return automationName;
            }

            set
            {
                automationName = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string Folder
        {
            get
            {
                return folder;
            }

            set
            {
                folder = value;
            }
        }

        public string FolderName
        {
            get
            {
                // DirectoryInfo.Name gives the last segment of the path, so C:\Imports\Inbox gives
                // Inbox, and the folder does not have to exist.
                if (!string.IsNullOrEmpty(Folder))
                    return new System.IO.DirectoryInfo(Folder).Name;
                else
                    return string.Empty;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                enabled = value;
            }
        }

        public List<Log> Logs
        {
            get
            {
                return logs;
            }

            set
            {
                logs = value;
            }
        }

        public bool ProcessDublicateFiles
        {
            get
            {
                return processDublicateFiles;
            }

            set
            {
                processDublicateFiles = value;
            }
        }
    }
}
