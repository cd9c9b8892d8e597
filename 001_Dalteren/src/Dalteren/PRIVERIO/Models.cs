using System;
using System.Security.Cryptography;
using System.IO;
using System.Web;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Job Progress and History
    /// </summary>
    public class History : EventArgs
    {
        /// <summary>
        /// Job's serial number
        /// </summary>
        public Int32 SerialNO { get; set; }
        /// <summary>
        /// Job'entity
        /// </summary>
        public string Entity { get; set; }
        /// <summary>
        /// Job'file
        /// </summary>
        public string File { get; set; }
        /// <summary>
        /// Job'action
        /// </summary>
        public HistoryAction Action { get; set; }
        /// <summary>
        /// Job's success count
        /// </summary>
        public Int32 SuccessCount { get; set; }
        /// <summary>
        /// Job's error count
        /// </summary>
        public Int32 ErrorCount { get; set; }
        /// <summary>
        /// Job's total count
        /// </summary>
        public Int32 TotalCount { get; set; }
        /// <summary>
        /// Job's Id
        /// </summary>
        public string JobId { get; set; }
        /// <summary>
        /// Job's Id
        /// </summary>
        public string Id { get { return JobId; } set { JobId = value; } }
        /// <summary>
        /// Job's start time
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Job's end time
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// File Name
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Sheet Name
        /// </summary>
        public string SheetName { get; set; }        
        /// <summary>
        /// Free text rather than an enum, so any status string is accepted; code that compares it
        /// must match the exact spelling and case stored.
        /// </summary>
        public string JobStatus { get; set; }
        /// <summary>
        /// Selected logs
        /// </summary>
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// For setting Proxy
    /// </summary>
    [Serializable]
    public class NetworkSetting
    {
        /// <summary>
        /// All proxy settings are strings; the port is not checked here, so a non-numeric or empty
        /// value reaches whatever parses it.
        /// </summary>
        public string ProxyHost { get; set; }
        public string ProxyPort { get; set; }
        public string ProxyUsername { get; set; }
        /// <summary>
        /// Held as plain text, and [Serializable] lets the password travel with the other fields
        /// wherever this object is serialized.
        /// </summary>
        public string ProxyPassword { get; set; }
    }
}
