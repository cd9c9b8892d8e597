// Stand-in for Telerik's GridViewExportOptions and ExportFormat: what RadGridView.Export writes.
using System.Collections.Generic;

namespace Telerik.Windows.Controls
{
    public enum ExportFormat
    {
        Csv,
        ExcelML,
        Html,
        Text
    }

    public class GridViewExportOptions
    {
        public ExportFormat Format { get; set; }

        public bool ShowColumnHeaders { get; set; }

        /// <summary>
        /// This stub's Export ignores both footer options.
        /// </summary>
        public bool ShowColumnFooters { get; set; }

        public bool ShowGroupFooters { get; set; }

        public IEnumerable<object> Items { get; set; }
    }
}
