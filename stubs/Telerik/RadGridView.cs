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
    [System.Windows.Markup.ContentProperty("Columns")]
    public class RadGridView : DataGrid
    {
        public RadGridView()
        {
            Columns = new GridViewColumnCollection();
            Columns.CollectionChanged += OnColumnsChanged;
        }

        public new GridViewColumnCollection Columns { get; }

        public new Telerik.Windows.Data.DataItemCollection Items => new Telerik.Windows.Data.DataItemCollection(base.Items);

        /// <summary>
        /// ShowGroupPanel and RowIndicatorVisibility are only stored here, whereas Telerik's grid
        /// shows or hides its group panel and row indicators by them.
        /// </summary>
        public bool ShowGroupPanel { get; set; }

        public System.Windows.Visibility RowIndicatorVisibility { get; set; }

        public new event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public event EventHandler DataLoaded;

        public event EventHandler<GridViewElementExportingEventArgs> ElementExporting;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectionChanged?.Invoke(this, new SelectionChangeEventArgs { AddedItems = e.AddedItems.Cast<object>().ToList(), RemovedItems = e.RemovedItems.Cast<object>().ToList() });
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            DataLoaded?.Invoke(this, EventArgs.Empty);
        }

        private bool editing;

        public GridViewCellInfo CurrentCellInfo
        {
            get => new GridViewCellInfo(base.CurrentCell.Item, base.CurrentCell.Column as GridViewColumn);
            set => base.CurrentCell = new DataGridCellInfo(value.Item, value.Column);
        }

        /// <summary>
        /// Each read gives a new cell outside the visual tree, holding the row item, unlike
        /// Telerik, which returns the grid's own cell.
        /// </summary>
        public new GridView.GridViewCell CurrentCell =>
            base.CurrentCell.IsValid ? new GridView.GridViewCell { Content = base.CurrentCell.Item, IsInEditMode = editing } : null;

        protected override void OnBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            base.OnBeginningEdit(e);
            editing = !e.Cancel;
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            editing = false;
        }

        protected override System.Windows.DependencyObject GetContainerForItemOverride() => new GridView.GridViewRow();

        public GridView.GridViewRow GetRowForItem(object item) => ItemContainerGenerator.ContainerFromItem(item) as GridView.GridViewRow;

        public void ScrollIntoViewAsync(object item, GridViewColumn column, Action<System.Windows.FrameworkElement> scrollFinished)
        {
            // scrollFinished is called right after ScrollIntoView, whereas Telerik calls it when
            // scrolling ends.
            ScrollIntoView(item, column);
            scrollFinished?.Invoke(ItemContainerGenerator.ContainerFromItem(item) as System.Windows.FrameworkElement);
        }

        public void Select(IEnumerable items)
        {
            foreach (var item in items)
                SelectedItems.Add(item);
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.Columns.Clear();
            foreach (var column in Columns)
                base.Columns.Add(column);
        }

        public void Rebind() => Items.Refresh();

        public void Export(Stream stream, GridViewExportOptions options)
        {
            // ElementExporting is raised once per column, and a cancel drops the whole column;
            // Telerik raises it for each header, row and cell.
            var columns = Columns.OfType<GridViewDataColumn>().Where(c => c.DataMemberBinding is Binding && !ExportCancelled(c)).ToList();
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
                // Html and Text also come out as ExcelML here, where Telerik writes HTML or plain
                // text.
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
            // This runs synchronously, unlike Telerik's background export.
            Export(stream, options);
            if (shouldDisposeStream)
                stream.Dispose();
            callback?.Invoke();
        }

        private bool ExportCancelled(GridViewDataColumn column)
        {
            var args = new GridViewElementExportingEventArgs { Context = column, Value = column.Header };
            ElementExporting?.Invoke(this, args);
            return args.Cancel;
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
