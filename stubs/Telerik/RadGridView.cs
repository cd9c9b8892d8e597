// Stand-in for Telerik's RadGridView: a WPF DataGrid whose columns are GridViewColumns and whose rows export to CSV or ExcelML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadGridView : DataGrid
    {
        public RadGridView()
        {
            Columns = new GridViewColumnCollection();
            Columns.CollectionChanged += OnColumnsChanged;
        }

        public new GridViewColumnCollection Columns { get; }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.Columns.Clear();
            foreach (var column in Columns)
                base.Columns.Add(column);
        }

        public void Rebind() => Items.Refresh();

        public void Export(Stream stream, GridViewExportOptions options)
        {
            var columns = Columns.OfType<GridViewDataColumn>().Where(c => c.DataMemberBinding is Binding).ToList();
            var rows = (options.Items ?? Items.Cast<object>()).ToList();
            var writer = new StreamWriter(stream, Encoding.UTF8);
            if (options.Format == ExportFormat.Csv)
            {
                if (options.ShowColumnHeaders)
                    writer.WriteLine(string.Join(",", columns.Select(c => Quote(Convert.ToString(c.Header)))));
                foreach (var row in rows)
                    writer.WriteLine(string.Join(",", columns.Select(c => Quote(CellText(row, c)))));
            }
            else
            {
                writer.WriteLine("<?xml version=\"1.0\"?><Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet ss:Name=\"Sheet1\"><Table>");
                if (options.ShowColumnHeaders)
                    writer.WriteLine(XmlRow(columns.Select(c => Convert.ToString(c.Header))));
                foreach (var row in rows)
                    writer.WriteLine(XmlRow(columns.Select(c => CellText(row, c))));
                writer.WriteLine("</Table></Worksheet></Workbook>");
            }
            writer.Flush();
        }

        public void ExportAsync(Stream stream, Action callback, GridViewExportOptions options, bool shouldDisposeStream)
        {
            Export(stream, options);
            if (shouldDisposeStream)
                stream.Dispose();
            callback?.Invoke();
        }

        private static string CellText(object row, GridViewDataColumn column)
        {
            object value = row;
            foreach (var name in ((Binding)column.DataMemberBinding).Path.Path.Split('.'))
            {
                if (value == null) break;
                var property = value.GetType().GetProperty(name);
                value = property?.GetValue(value, null);
            }
            return Convert.ToString(value);
        }

        private static string Quote(string text) =>
            text.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";

        private static string XmlRow(IEnumerable<string> cells) =>
            "<Row>" + string.Concat(cells.Select(c => "<Cell><Data ss:Type=\"String\">" + System.Security.SecurityElement.Escape(c) + "</Data></Cell>")) + "</Row>";
    }
}
