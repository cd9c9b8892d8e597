/*
 * Exports a grid's rows to an Excel or CSV file chosen in a save dialog, and rebuilds a grid's
 * columns from mapping lines. DownloadRows lifts the data pager's paging while it reads the grid's
 * items, then writes the saved page size and index back once the export ends. Excel files are
 * written by ExportToExcelFile on a worker thread, using reflection over the entities; CSV files
 * are written by the grid's own asynchronous export. The model's ShowBusy flag is raised before
 * the export and lowered when it completes or when there is nothing to export.
 */
using Microsoft.Win32;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Documents.SpreadsheetStreaming;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class GridHelper
    {
        /// <summary>
        /// Used by ExportToExcelFile to log the exception that makes an Excel export return false.
        /// </summary>
        static SystemLogger LOG = SystemLogger.getLogger(typeof(GridHelper));

        /// <summary>
        /// Exports every row the grid holds, subject to the entity type filter in DownloadRows.
        /// </summary>
        public static void Download(ViewModelBaseEx model, RadGridView gridView, RadDataPager dataPager, FileFormat fileFormat)
            => DownloadRows(model, gridView, dataPager, fileFormat, false);

        /// <summary>
        /// Exports only the rows whose Selected flag is true.
        /// </summary>
        public static void DownloadSelectedRows(ViewModelBaseEx model, RadGridView gridView, RadDataPager dataPager, FileFormat fileFormat)
            => DownloadRows(model, gridView, dataPager, fileFormat, true);

        private static void DownloadRows(ViewModelBaseEx model, RadGridView gridView, RadDataPager dataPager, FileFormat fileFormat, bool selectedFilter)
        {
            // A null grid returns before any dialog is shown.
            if (gridView == null)
                return;

            // The chosen extension also fills the dialog's filter text through string.Format.
            string defaultExt = fileFormat == FileFormat.EXCEL ?
                Resources.FileExtensionXlsx : Resources.FileExtensionCsv;

            SaveFileDialog dialog = new SaveFileDialog()
            {
                DefaultExt = defaultExt,
                Filter = string.Format(Resources.FilterText, defaultExt),
                FilterIndex = 1
            };

            // ShowDialog returns false or null when the user cancels, and nothing else happens in
            // that case.
            bool? showDialog = dialog.ShowDialog();
            if (showDialog == true)
            {
                model.ShowBusy = true;

                // The zero defaults apply only when there is no pager, and they are then never
                // written anywhere.
                int originalPageSize = 0;
                int originalPageIndex = 0;
                if (dataPager != null)
                {
                    originalPageSize = dataPager.PageSize;
                    originalPageIndex = dataPager.PageIndex;

                    // A page size of 0 turns paging off, so the grid's Items cover all rows rather
                    // than only the current page. The saved size and index are written back after
                    // the export, or when nothing is exported.
                    dataPager.PageSize = 0;
                }

                // Only PRIVERIOEntity items are exported; rows of any other type are dropped.
                var itemSource = gridView.Items.OfType<PRIVERIOEntity>()?.ToList();
                if (itemSource != null && selectedFilter)
                {
                    // Example: of 5 entities with 2 flagged, the list shrinks to 2. If none are
                    // flagged, it becomes empty and the early return below runs.
                    itemSource = itemSource.Where(x => x.Selected)?.ToList();
                }

                // Leaving here puts the saved paging back and clears the busy flag.
                if (itemSource == null || itemSource.Count == 0)
                {
                    if (dataPager != null)
                    {
                        dataPager.PageSize = originalPageSize;
                        dataPager.PageIndex = originalPageIndex;
                    }
                    model.ShowBusy = false;
                    return;
                }

                if (fileFormat == FileFormat.EXCEL)
                {
                    // An Excel export needs the mapping's lines to choose its columns, so without
                    // a mapping this throws to the caller.
                    if (model.MappingConfig == null)
                        throw new NullReferenceException(Resources.Unable_To_Download_File_No_Mapping);

                    // Runs on a worker thread; paging is restored on the UI thread, and the busy
                    // flag is cleared even when the export fails.
                    Task.Factory.StartNew(() =>
                    {
                        // The item list was built on the UI thread and is captured together with
                        // the file name, so the worker reads no grid state.
                        bool exported = ExportToExcelFile(itemSource, model.MappingConfig, dialog.FileName, Resources.Sheet1);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (dataPager != null)
                            {
                                dataPager.PageSize = originalPageSize;
                                dataPager.PageIndex = originalPageIndex;
                            }
                            if (!exported)
                                MessageBox.Show("The Excel file could not be written.");
                        }));
                        // This runs on the worker thread right after the dispatcher call is
                        // queued, so the flag can be cleared before paging is restored.
                        model.ShowBusy = false;
                    });
                }
                else
                {
                    // OpenFile creates or overwrites the chosen file and returns a writable stream
                    // for the export to write into.
                    Stream stream = dialog.OpenFile();

                    // The callback restores paging and clears the busy flag when the asynchronous
                    // export finishes. Items limits the CSV to the filtered list instead of the
                    // whole grid; column headers and footers are written, but group footers are
                    // not.
                    gridView.ExportAsync(stream, () =>
                    {
                        if (dataPager != null)
                        {
                            dataPager.PageSize = originalPageSize;
                            dataPager.PageIndex = originalPageIndex;
                        }
                        model.ShowBusy = false;
                    },
                    new GridViewExportOptions()
                    {
                        Format = ExportFormat.Csv,
                        ShowColumnHeaders = true,
                        ShowColumnFooters = true,
                        ShowGroupFooters = false,
                        Items = itemSource
                    }, true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid's columns, keeping the first retainColumns existing columns and
        /// appending one data column for each qualifying mapping line. Example: with retainColumns
        /// 1 and three lines in Export mode, two of them selected and not hidden, the grid ends
        /// with 1 + 2 = 3 columns.
        /// </summary>
        public static void PopulateColumns(EntityType entityType, RadGridView gridView, List<MappingLine> mappingLines, MappingDisplayMode mappingDisplayMode, int retainColumns)
        {
            try
            {
                List<GridViewColumn> retainColumnList = new List<GridViewColumn>();

                // The kept columns are read immediately. A retainColumns value larger than the
                // column count throws here and is caught below.
                for (int i = 0; i < retainColumns; i++)
                    retainColumnList.Add(gridView.Columns[i]);

                // The rebuild is queued on the dispatcher, so exceptions thrown inside it are not
                // caught by this try block.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    gridView.Columns.Clear();
                    gridView.Columns.AddRange(retainColumnList);

                    foreach (var mappingLine in mappingLines)
                    {
                        // In Export mode a line must be selected and not hidden; in every other
                        // mode, all lines get a column.
                        if ((!mappingLine.HideExport && mappingLine.Selected) || mappingDisplayMode != MappingDisplayMode.Export)
                        {
                            // Import mode uses the Display text as the header and other modes use
                            // FileHeader. Key is the binding path and Display becomes the unique
                            // name.
                            GridViewDataColumn gridViewColumn = GetGridViewDataColumn(
                                mappingDisplayMode == MappingDisplayMode.Import ? mappingLine.Display : mappingLine.FileHeader,
                                mappingLine.Key,
                                mappingLine.Display,
                                mappingDisplayMode);

                            gridView.Columns.Add(gridViewColumn);
                        }
                    }

                    // Rebind refreshes the rows against the new column set.
                    gridView.Rebind();
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds a column bound to the key property path. Every column gets a TextBlock display
        /// template. Only Import mode adds a TextBox edit template with a two-way binding and
        /// leaves the column editable, so values typed during import are written back into the
        /// item.
        /// </summary>
        private static GridViewDataColumn GetGridViewDataColumn(string header, string key, string display, MappingDisplayMode mappingDisplayMode)
        {
            GridViewDataColumn column = new GridViewDataColumn();
            column.Header = header;
            // The column sizes to its header but is never narrower than 120.
            column.Width = GridViewLength.SizeToHeader;
            column.MinWidth = 120;

            if (mappingDisplayMode == MappingDisplayMode.Import)
            {
                DataTemplate editCellTemplate = new DataTemplate();
                FrameworkElementFactory textBoxElement = new FrameworkElementFactory(typeof(TextBox));
                Binding textEditBinding = new Binding(key) { Mode = BindingMode.TwoWay };
                textBoxElement.SetBinding(TextBox.TextProperty, textEditBinding);
                editCellTemplate.VisualTree = textBoxElement;
                // Seal makes the template read-only before every cell of the column shares it.
                editCellTemplate.Seal();
                column.CellEditTemplate = editCellTemplate;
            }

            DataTemplate template = new DataTemplate();
            FrameworkElementFactory textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
            Binding binding = new Binding(key) { Mode = BindingMode.TwoWay };
            textBlockFactory.SetBinding(TextBlock.TextProperty, binding);
            template.VisualTree = textBlockFactory;
            template.Seal();

            column.CellTemplate = template;
            column.UniqueName = display;
            // The same binding serves as the column's data member, so the grid also reads the
            // column's value through the key path.
            column.DataMemberBinding = binding;

            if (mappingDisplayMode != MappingDisplayMode.Import)
                column.IsReadOnly = true;

            return column;
        }

        /// <summary>
        /// Writes the entities to a single-sheet XLSX file and returns true only after the workbook
        /// is fully written. A null or empty list, or any exception (which is logged), returns
        /// false. Columns come from mapping lines that are selected and not hidden.
        /// </summary>
        private static bool ExportToExcelFile(List<PRIVERIOEntity> entities, MappingConfig mappingConfig, string filePath, string sheetName)
        {
            if (entities != null && entities.Count > 0)
            {
                try
                {
                    var propertyDict = new Dictionary<string, PropertyInfo>();
                    var customFieldDict = new Dictionary<string, string>();
                    // Properties are looked up once, from the first entity's runtime type, and
                    // reused for every row.
                    var properties = entities[0].GetType().GetProperties();
                    var idProp = properties.FirstOrDefault(p => p.Name == "ID");
                    // When the type has an ID property, it becomes the first column, with the
                    // header *ID*.
                    if (idProp != null)
                        propertyDict.Add("*ID*", idProp);

                    foreach (var line in mappingConfig.Lines)
                    {
                        if (line.Selected && !line.HideExport)
                        {
                            // If Key names a property, that property is read directly. Otherwise a
                            // Key starting with "customfields" (in any case) is resolved later as
                            // a dotted path for each row, and any other line is dropped without a
                            // column.
                            var propertyInfo = properties.FirstOrDefault(x => x.Name == line.Key);
                            if (propertyInfo != null)
                                propertyDict.Add(line.FileHeader, propertyInfo);
                            else if (line.Key.ToLower().StartsWith("customfields"))
                                customFieldDict.Add(line.FileHeader, line.Key);
                        }
                    }

                    // Create truncates an existing file, so no old bytes remain.
                    using (var stream = System.IO.File.Create(filePath))
                    {
                        // Create a new workbook, the default workbook format is XLSX.
                        using (IWorkbookExporter workbookExporter = SpreadExporter.CreateWorkbookExporter(SpreadDocumentFormat.Xlsx, stream))
                        {
                            using (IWorksheetExporter worksheetExporter = workbookExporter.CreateWorksheetExporter(sheetName))
                            {
                                // One 100-pixel column is declared per header. Example: ID plus 3
                                // mapped properties plus 2 custom fields declares 6 columns.
                                for (int i = 0; i < propertyDict.Count + customFieldDict.Count; i++)
                                {
                                    using (IColumnExporter columnExporter = worksheetExporter.CreateColumnExporter())
                                    {
                                        columnExporter.SetWidthInPixels(100); // 100px
                                    }
                                }

                                // The header row writes the property headers first, then the
                                // custom field headers. Each data row walks the same two
                                // dictionaries in the same order, so every value stays under its
                                // header.
                                using (IRowExporter rowExporter = worksheetExporter.CreateRowExporter())
                                {
                                    foreach (var item in propertyDict)
                                    {
                                        using (ICellExporter cellExporter = rowExporter.CreateCellExporter())
                                        {
                                            cellExporter.SetValue(item.Key);
                                        }
                                    }

                                    foreach (var item in customFieldDict)
                                    {
                                        using (ICellExporter cellExporter = rowExporter.CreateCellExporter())
                                        {
                                            cellExporter.SetValue(item.Key);
                                        }
                                    }
                                }

                                foreach (var entity in entities)
                                {
                                    using (IRowExporter rowExporter = worksheetExporter.CreateRowExporter())
                                    {
                                        foreach (var item in propertyDict)
                                        {
                                            using (ICellExporter cellExporter = rowExporter.CreateCellExporter())
                                            {
                                                var value = item.Value.GetValue(entity, null);
                                                // Null values become empty cells, and every other
                                                // value is written as its ToString text.
                                                cellExporter.SetValue(value == null ? string.Empty : value.ToString());
                                            }
                                        }

                                        foreach (var item in customFieldDict)
                                        {
                                            using (ICellExporter cellExporter = rowExporter.CreateCellExporter())
                                            {
                                                var value = GetCustomFieldValue(entity, item.Value);
                                                cellExporter.SetValue(value == null ? string.Empty : value.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    return true;
                }
                catch(Exception ex)
                {
                    LOG.Error(ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Follows a dotted path of property names from obj. Example: for CustomFields.Region it
        /// reads obj.CustomFields, then Region on that value. Once a name is not found or a value
        /// is null, obj stays null for the remaining segments, so the result is null. A null object
        /// or an empty path returns null at once.
        /// </summary>
        private static object GetCustomFieldValue(object obj, string propertyName)
        {
            if (obj == null || string.IsNullOrEmpty(propertyName))
                return null;

            string[] properties = propertyName.Split('.');

            for (int i = 0; i < properties.Length; i++)
            {
                if (obj != null)
                {
                    var propertyInfo = obj.GetType().GetProperty(properties[i]);
                    if (propertyInfo != null)
                        obj = propertyInfo.GetValue(obj, null);
                    else
                        obj = null;
                }
            }

            return obj;
        }
    }
}
