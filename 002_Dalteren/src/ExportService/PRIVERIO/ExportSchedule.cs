/*
 * Holds the saved settings for one scheduled export: what to export, the date range and filters,
 * where to write the file, when to run, and the run logs.
 */
namespace ExportService.PRIVERIO
{
    using Newtonsoft.Json;
    using ExportService.Filters;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.IO;
    using System.Linq;

    [Serializable]
    public class ExportSchedule
    {
        public int SerialNO { get; set; }

        public string Summary { get; set; }

        public string EntityName { get; set; }

        public string Template { get; set; }

        public string Duration { get; set; }

        public string DateType { get; set; }

        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }

        public ObservableCollection<FilterEntity> FilterEntityCollection { get; set; }

        public ExportSettings ExportSettings { get; set; }

        public string CompanyFilePath { get; set; }

        /// <summary>
        /// Takes the last path segment and cuts it at its first dot, so "Books.v2.qbw" gives
        /// "Books". It is empty when no company file is set.
        /// </summary>
        public string QuickbookAccount
        {
            get
            {
                return string.IsNullOrEmpty(CompanyFilePath) ? string.Empty : CompanyFilePath.Split(Path.DirectorySeparatorChar).Last().Split('.')[0];
            }
        }

        public string Frequency { get; set; }

        public List<string> DaysOfWeek { get; set; }

        public int MonthlyDate { get; set; }

        public string CronExpression { get; set; }

        public DateTime? ScheduleTime { get; set; }

        public string ReportName { get; set; }

        public string ExportMode { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// This is the last folder name of ExportTo, or empty when ExportTo is null or empty.
        /// </summary>
        public string FolderName
        {
            get
            {
                return string.IsNullOrEmpty(ExportTo) ? string.Empty : new DirectoryInfo(ExportTo).Name;
            }
        }

        public string ExportTo { get; set; }

        public string FileFormat { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Each entry records one export run: its date, status, output file and notes.
        /// </summary>
        public System.Collections.Generic.List<Log> Logs { get; set; }
    }
}
