/*
 * Describes one saved export job: entity, template and date range, filters, settings, company
 * file, run timing (frequency, weekdays, month day, cron expression or time), output folder and
 * format, and its log entries. It is marked Serializable, and two read-only properties derive
 * names from the stored paths.
 */
namespace ExportService.PRIVERIO
{
    #region Using Directives
    using ExportService.Filters;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using System.Collections.ObjectModel;
    using System.Windows.Forms.VisualStyles;
    #endregion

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

        public string QuickbookAccount
        {
            get
            {
                // Takes the last segment after the platform separator, then the text before its
                // first dot, so C:\Data\Shop.backup.QBW gives Shop; a null or empty path gives an
                // empty string.
                var qbAccount = String.IsNullOrEmpty(CompanyFilePath) ? string.Empty :
                    CompanyFilePath.Split(Path.DirectorySeparatorChar).Last().Split('.')[0];
                return qbAccount;
            }
        }

        public string Frequency { get; set; }

        public List<string> DaysOfWeek { get; set; }

        public int MonthlyDate { get; set; }

        public string CronExpression { get; set; }

        /// <summary>
        /// Nullable, so unlike DateFrom and DateTo it can stay unset.
        /// </summary>
        public DateTime? ScheduleTime { get; set; }

        public string ReportName { get; set; }

        public string ExportMode { get; set; }

        public string Id { get; set; }

        public string FolderName
        {
            get
            {
                // DirectoryInfo.Name returns the last path segment, so C:\Exports\Daily gives
                // Daily.
                var folder = String.IsNullOrEmpty(ExportTo) ? string.Empty : 
                    new DirectoryInfo(ExportTo).Name;
                return folder;
            }
        }

        public string ExportTo { get; set; }

        public string FileFormat { get; set; }

        public bool Enabled { get; set; }

        public List<Log> Logs { get; set; }
    }
}
