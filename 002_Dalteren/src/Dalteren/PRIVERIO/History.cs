/*
 * Records one import job: its entity, file and sheet, action, success, error and total counts,
 * start and end times, status and a selection flag. It derives from EventArgs, so it can be passed
 * as event data.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace Dalteren.PRIVERIO
{
    public class History : EventArgs
    {
        public int SerialNO { get; set; }
        public string Entity { get; set; }
        public string File { get; set; }
        public HistoryAction Action { get; set; }
        public int SuccessCount { get; set; }
        public int ErrorCount { get; set; }
        public int TotalCount { get; set; }
        public string JobId { get; set; }
        /// <summary>
        /// Id is only an alias for JobId, so setting either one changes both.
        /// </summary>
        public string Id
        {
            get { return JobId; }
            set { JobId = value; }
        }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public string FileName { get; set; }
        public string SheetName { get; set; }

        public string JobStatus { get; set; }
        public bool IsSelected { get; set; }      
    }
}
