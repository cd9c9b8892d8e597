/*
 * Exports grid rows to an XLSX or CSV file chosen in a save dialog, and builds grid columns from
 * mapping lines. DownloadRows collects the PRIVERIOEntity rows, or only the selected ones, and
 * sets the pager's page size to 0 for the export. It then either writes XLSX on a worker thread
 * through ExportToExcelFile or hands CSV to the grid's ExportAsync. Both routes restore the pager
 * and clear the model's busy flag at the end. PopulateColumns and GetGridViewDataColumn turn
 * mapping lines into key-bound columns whose header and editability depend on the display mode.
 * GetCustomFieldValue resolves dotted property paths for custom-field cells.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Manager;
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
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class GridHelper
    {
        /// <summary>
        /// Only ExportToExcelFile uses this logger, to record export failures.
        /// </summary>
        static SystemLogger LOG = SystemLogger.getLogger(typeof(GridHelper));
        /// <summary>
        /// Exports every PRIVERIOEntity row in the grid; DownloadRows does the work.
        /// </summary>
        public static void Download(ViewModelBaseEx model, RadGridView gridView, RadDataPager dataPager, FileFormat fileFormat)
        {
            DownloadRows(model, gridView, dataPager, fileFormat, false);
        }

        /// <summary>
        /// The same export, limited to rows whose Selected flag is set.
        /// </summary>
        public static void DownloadSelectedRows(ViewModelBaseEx model, RadGridView gridView, RadDataPager dataPager, FileFormat fileFormat)
        {
            DownloadRows(model, gridView, dataPager, fileFormat, true);
        }

        /// <summary>
        /// Nothing happens for a null grid or a cancelled dialog. After the user confirms, the busy
        /// flag is raised. Every path that does not throw later restores the pager and clears the
        /// flag: at once when no rows qualify, otherwise when the export completes.
        /// </summary>
        private static void DownloadRows(ViewModelBaseEx model, RadGridView gridView, RadDataPager dataPager, FileFormat fileFormat, bool selectedFilter)
        {
            if (gridView == null)
                return;

            // Any format other than EXCEL gets the CSV extension, and the dialog filter is built
            // from the chosen extension.
            string extension = fileFormat == FileFormat.EXCEL ? AppConstants.XLS_FILE_EXTENSION : AppConstants.CSV_FILE_EXTENSION;
            SaveFileDialog dialog = new SaveFileDialog
            {
                DefaultExt = extension,
                Filter = string.Format(AppConstants.GRID_FILE_FILTER, extension),
                FilterIndex = 1
            };

            var result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool. Only an explicit true, meaning the user
            // confirmed, goes ahead; a cancel or close gives false.
            if (result == true)
            {
                model.ShowBusy = true;

                // These zero defaults matter only when a pager exists; without one, nothing is
                // saved or restored.
                var originalPageSize = 0;
                var originalPageIndex = 0;
                if (dataPager != null)
                {
                    originalPageSize = dataPager.PageSize;
                    originalPageIndex = dataPager.PageIndex;
                    // The size and index saved above let every exit path put the pager back after
                    // this change.
                    dataPager.PageSize = 0;
                }

                // Only items that are PRIVERIOEntity are exported; any other row type is dropped.
                var itemSource = gridView.Items.OfType<PRIVERIOEntity>()?.ToList();
                // The Selected filter runs after the type filter, so a selected row of another
                // type is still left out. For example, 10 entity rows with 3 selected export 3
                // rows.
                if (itemSource != null && selectedFilter)
                    itemSource = itemSource.Where(x => x.Selected)?.ToList();
                // With no rows to write, the pager change and the busy flag are undone and the
                // method returns without creating any file.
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
                    // This throw happens on the calling thread, before the worker task starts, so
                    // no file is written.
                    if (model.MappingConfig == null)
                        throw new NullReferenceException(Resources.Error_MappingConfig_NotLoaded);
                    // The Excel file is written on a worker thread; the pager is restored on the
                    // UI thread once the export ends.
                    Task.Factory.StartNew(() =>
                    {
                        // Runs on the worker thread. Failures are logged inside ExportToExcelFile
                        // and reach this code only as false.
                        bool exported = ExportToExcelFile(itemSource, model.MappingConfig, dialog.FileName, AppConstants.INVALID_SHEET_NAME);
                        // The pager and the busy flag belong to the UI, so their reset is queued
                        // to the dispatcher instead of running on the worker thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (dataPager != null)
                            {
                                dataPager.PageSize = originalPageSize;
                                dataPager.PageIndex = originalPageIndex;
                            }
                            model.ShowBusy = false;
                            if (!exported)
                                MessageBox.Show("The Excel file could not be written.");
                        }));
                    });
                }
                else
                {
                    // The CSV export writes into the stream that the dialog opens for the chosen
                    // file.
                    var stream = dialog.OpenFile();
                    // The callback restores the pager and clears the busy flag once the grid
                    // finishes exporting. Items passes the filtered list as the rows to export.
                    gridView.ExportAsync(stream, () =>
                    {
                        if (dataPager != null)
                        {
                            dataPager.PageSize = originalPageSize;
                            dataPager.PageIndex = originalPageIndex;
                        }
                        model.ShowBusy = false;
                    }, new GridViewExportOptions()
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
        /// Generates the GridView columns from the Key/DisplayName mapping of the mapping lines, keeping the first retained columns
        /// </summary>
		public static void PopulateColumns(PRIVERIO.EntityType entityType, RadGridView gridView, List<MappingLine> mappingLines,
			MappingDisplayMode mappingDisplayMode, int retainColumns)
        {
            try
            {
                // The first retainColumns columns are captured before the clear below so they
                // survive it. A count larger than the number of columns makes the indexer throw,
                // and the catch writes that to the console.
                var retainColumnList = new List<GridViewColumn> { };
                for(int i = 0; i <retainColumns; i++)
                {
                    retainColumnList.Add(gridView.Columns[i]);
                }

                //Avoid collection error when grid is trying to update simultanously
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Clearing and rebuilding run later inside the dispatched action, so
                    // exceptions from here on are not caught by this method's try block.
                    gridView.Columns.Clear();
                    gridView.Columns.AddRange(retainColumnList);

                    //Loop through MappingLines within selected MappingConfig Lines property and
                    //generate GridView Columns
                    foreach (MappingLine mappingLine in mappingLines)
                    {
                        // && binds tighter than ||. In any mode other than Export, every line gets
                        // a column; in Export mode, only lines that are selected and not hidden
                        // from export do. For example, a selected line with HideExport true is
                        // skipped in Export mode but shown in Mapping mode.
                        if (!mappingLine.HideExport && mappingLine.Selected || mappingDisplayMode != MappingDisplayMode.Export)
                        {
                            //Generate GridView Column
						    var gridViewColumn = GetGridViewDataColumn((mappingDisplayMode == MappingDisplayMode.Mapping ?
							    mappingLine.Display : mappingLine.FileHeader), mappingLine.Key, mappingLine.Display, mappingDisplayMode);
                            
                            gridView.Columns.Add(gridViewColumn);
                        }
                    }

                    //Rebind GridView to apply changes
                    gridView.Rebind();
                }));
                
            }
            catch (Exception ex)
            {
                // Failures before the dispatch go to the console, not to LOG, and the grid keeps
                // its current columns.
                Console.WriteLine(ex);
            }
        }

	    //This method creates and returns GridViewDataColumn from input parameters
		//The display mode affects the field displayed to the customer. All modes will use the key to retrieve data.
		//For the Mapping mode, the DataColumn header displayed is the Display field from the Mapping configuration,
		//for the other modes, the Data Column Header displayed is the header field for the archive export file.
		private static GridViewDataColumn GetGridViewDataColumn(string header, string key, string display, 
			MappingDisplayMode mappingDisplayMode)
        {
            // Columns start at their header's width but are never narrower than 120.
            var gridViewColumn = new GridViewDataColumn();
			gridViewColumn.Header = header;
            gridViewColumn.Width = GridViewLength.SizeToHeader;
            gridViewColumn.MinWidth = 120;

            DataTemplate dataTemplateCellEdit;

			//Allow for edit on cells if display mode is Mapping
            if (mappingDisplayMode == MappingDisplayMode.Mapping)
            {
                // In Mapping mode, the cell editor is a TextBox with a two-way binding on key, so
                // editing a cell writes back to the bound property.
                dataTemplateCellEdit = new DataTemplate();
                FrameworkElementFactory textBoxEdit = new FrameworkElementFactory(typeof(TextBox));
                Binding bindingEdit = new Binding(key);
                bindingEdit.Mode = BindingMode.TwoWay;
                textBoxEdit.SetBinding(TextBox.TextProperty, bindingEdit);
                dataTemplateCellEdit.VisualTree = textBoxEdit;
                // Seal freezes the template once its visual tree is set; that one template serves
                // every cell in this column.
                dataTemplateCellEdit.Seal();
                gridViewColumn.CellEditTemplate = dataTemplateCellEdit;
            }
            var dataTemplate = new DataTemplate();
            // Display cells use a TextBlock bound to key. The same Binding object also becomes
            // DataMemberBinding below, so the column's data member and its shown text follow one
            // key path.
            FrameworkElementFactory textBox = new FrameworkElementFactory(typeof(TextBlock));
            Binding binding = new Binding(key);
            binding.Mode = BindingMode.TwoWay;
            textBox.SetBinding(TextBlock.TextProperty, binding);

            dataTemplate.VisualTree = textBox;
            dataTemplate.Seal();
            gridViewColumn.CellTemplate = dataTemplate;
			
            //Display is used by the client to identify the field selected
            gridViewColumn.UniqueName = display;
            gridViewColumn.DataMemberBinding = binding;
			//Make Columns read-only if the display mode is not Mapping
			if (mappingDisplayMode != MappingDisplayMode.Mapping)
            {
                // Outside Mapping mode no edit template is built, and the column is also marked
                // read-only.
                gridViewColumn.IsReadOnly = true;
            }
                        
            return gridViewColumn;
        }

        //Writes an XLSX file using Telerik Document Streaming SpreadStreamProcessing
        //Sample draft code in https://github.com/telerik/document-processing-sdk/blob/master/CSharp/SpreadsheetStreaming/ExportToXLSX.cs
        //https://docs.telerik.com/devtools/document-processing/libraries/topics/spreadsheetstreaming/presenting/exporters/xlsx-exporter/using-style-options
        private static bool ExportToExcelFile(List<PRIVERIOEntity> entities, MappingConfig mappingConfig, string filePath, string sheetName)
        {
            // A null or empty list returns false without creating a file. Any exception while
            // mapping or writing is logged and also gives false.
            if (entities != null && entities.Count > 0)
            {
                try
                {
                    // mapping links header text to a property of the entity type. customFields
                    // links header text to a dotted key path, which GetCustomFieldValue resolves
                    // for each row.
                    var mapping = new Dictionary<string, PropertyInfo>();
                    var customFields = new Dictionary<string, string>();
                    // Properties come from the first entity's runtime type, and those PropertyInfo
                    // objects are used to read every row.
                    var props = entities[0].GetType().GetProperties();
                    PropertyInfo customFieldProperty = props.FirstOrDefault(p => p.Name == AppConstants.CUSTOM_FIELDS);
                    // If the type has the custom-fields property, it is added first under a fixed
                    // header, so it becomes the first column ahead of any mapping line.
                    if (customFieldProperty != null)
                        mapping.Add(AppConstants.COL_CUSTOMFIELDS, customFieldProperty);

                    foreach (MappingLine line in mappingConfig.Lines)
                    {
                        // This is the same filter as Export mode in PopulateColumns: only selected
                        // lines that are not hidden from export.
                        if (line.Selected && !line.HideExport)
                        {
                            PropertyInfo prop = props.FirstOrDefault(x => x.Name == line.Key);
                            // A key that names a property maps its FileHeader to that property.
                            // Dictionary.Add throws on a repeated FileHeader, which ends the
                            // export with false.
                            if (prop != null)
                                mapping.Add(line.FileHeader, prop);
                            else
                            {
                                // An unmatched key is kept only when its lowercased form starts
                                // with the custom-field prefix. Any other unmatched key is dropped
                                // and gets no column.
                                if (line.Key.ToLower().StartsWith(AppConstants.CUSTOM_FIELDS_PREFIX))
                                    customFields.Add(line.FileHeader, line.Key);
                            }
                        }
                    }

                    // File.Create replaces any existing file at the chosen path.
                    using (FileStream filestream = File.Create(filePath))
                    {
                        // uses the SpreadDocumentFormat enumeration as format parameter
                        using (IWorkbookExporter workbookExporter = SpreadExporter.CreateWorkbookExporter(SpreadDocumentFormat.Xlsx, filestream))
                        {
                            using (IWorksheetExporter worksheetExporter = workbookExporter.CreateWorksheetExporter(sheetName))
                            {
                                // creates additional column exporters if the size is bigger than the bufferized. Can safely pass values without
                                // checking the actual size of the BufferedColumns property
                                for (int i = 0; i < mapping.Count + customFields.Count; i++)
                                {
                                    // One column exporter is created per output column, each 100
                                    // pixels wide; for example, 4 mapped properties and 2 custom
                                    // fields give 6 columns.
                                    using (IColumnExporter columnExporter = worksheetExporter.CreateColumnExporter())
                                    {
                                        columnExporter.SetWidthInPixels(100.0d);
                                    }
                                }

                                // The header row writes mapped headers first, then custom-field
                                // headers.
                                using (IRowExporter headerRowExporter = worksheetExporter.CreateRowExporter())
                                {
                                    foreach (KeyValuePair<string, PropertyInfo> header in mapping)
                                    {
                                        using (ICellExporter cellExporter = headerRowExporter.CreateCellExporter())
                                        {
                                            cellExporter.SetValue(header.Key); // outputs text as cell value
                                        }
                                    }
                                    foreach (KeyValuePair<string, string> header in customFields)
                                    {
                                        using (ICellExporter cellExporter = headerRowExporter.CreateCellExporter())
                                        {
                                            cellExporter.SetValue(header.Key); // outputs text as cell value
                                        }
                                    }
                                }

                                // for each data row outputs corresponding cells
                                foreach (PRIVERIOEntity entity in entities)
                                {
                                    using (IRowExporter dataRowExporter = worksheetExporter.CreateRowExporter())
                                    {
                                        // Data cells walk the same two unchanged dictionaries in
                                        // the same way as the header row, so each value lands
                                        // under its header. Null becomes an empty string; any
                                        // other value is written with ToString.
                                        foreach (KeyValuePair<string, PropertyInfo> header in mapping)
                                        {
                                            using (ICellExporter cellExporter = dataRowExporter.CreateCellExporter())
                                            {
                                                object val = header.Value.GetValue(entity, null);
                                                cellExporter.SetValue(val == null ? string.Empty : val.ToString()); // outputs text as cell value
                                            }
                                        }
                                        foreach (KeyValuePair<string, string> header in customFields)
                                        {
                                            using (ICellExporter cellExporter = dataRowExporter.CreateCellExporter())
                                            {
                                                // Custom-field cells are read through the dotted key
                                                // path instead of a direct property.
                                                object val = GetCustomFieldValue(entity, header.Value);
                                                cellExporter.SetValue(val == null ? string.Empty : val.ToString()); // outputs text as cell value
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // True is reached only after every exporter is disposed and the file stream is
                    // closed.
                    return true;
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }

            }

            return false;
        }

        /// <summary>
        /// Follows a dotted property path from obj by reflection, one segment per level. It returns
        /// null for a null object, an empty path, or any missing or null step.
        /// </summary>
        private static object GetCustomFieldValue(Object obj, String propertyName)
        {
            if (obj == null || string.IsNullOrEmpty(propertyName))
                return null;

            // Split property name to parts (propertyName could be hierarchical, like obj.subobj.subobj.property
            var propertyNameParts = propertyName.Split('.');

            for (int i = 0; i < propertyNameParts.Length; i++)
            {
                // Once a step is null, the remaining segments are skipped but the loop still runs
                // to the end, so the result is null. For example, with path "A.B" and A null, B is
                // never looked up.
                if (obj == null)
                    continue; //This is a more elegant way to return null with a hierarchy of obj where one or more are null
                // Each segment is looked up on the runtime type of the current value, not on a
                // fixed type.
                var info = obj.GetType().GetProperty(propertyNameParts[i]);

                if (info != null)
                    obj = info.GetValue(obj, null);
                else
                    obj = null;
            }
            return obj;
        }
    }
}
