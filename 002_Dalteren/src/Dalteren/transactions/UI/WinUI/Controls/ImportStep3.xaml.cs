/*
 * Runs the third import step as a WPF control with three Telerik grids: the parsed file rows, the
 * rows that failed, and the rows that succeeded. Load subscribes LoadTabs to the view model's
 * notifications. When one arrives, LoadTabs moves onto the UI thread, rebuilds each grid's mapped
 * columns from the active MappingConfig through CreateColumn, and picks the tab to show. Columns
 * are keyed by each mapping line's Display text, which SelectCell relies on to jump from a row's
 * error to the matching editable cell. Bound commands export the error or success grid as CSV or
 * open the mapping editor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using PRIVERIOEntity = Dalteren.Mapping.PRIVERIOEntity;
using LoginData = Dalteren.transactions.UI.WinUI.DataStore.LoginData;
using MappingConfig = Dalteren.Mapping.MappingConfig;
using MappingLine = Dalteren.Mapping.MappingLine;
using System;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using Dalteren.transactions.UI.WinUI.Models;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using CheckBox = System.Windows.Controls.CheckBox;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
using System.Runtime.CompilerServices;
using Menu = System.Windows.Controls.Menu;
using MenuItem = System.Windows.Controls.MenuItem;
using UserControl = System.Windows.Controls.UserControl;

namespace Dalteren.transactions.UI.WinUI.Controls
{
   public partial class ImportStep3 : UserControl
    {
        /// <summary>
        /// Static logger shared by every instance; only LoadTabs writes to it, when a column or tab
        /// refresh throws.
        /// </summary>
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof (ImportStep3));
       
        /// <summary>
        /// Lookup of list entities keyed by string; LoadDataColumns empties it each time it
        /// rebuilds the data grid's columns.
        /// </summary>
        private Dictionary<string, ObservableCollection<Dalteren.PRIVERIO.ListEntity>> dropDownData =
            new Dictionary<string, ObservableCollection<Dalteren.PRIVERIO.ListEntity>>();

        public ImportStep3()
        {
            InitializeComponent();
            // Keeps all three grids as wide as the control whenever the control is resized.
            SizeChanged += Resize;

            // The commands wrap private handlers and are exposed as properties so the XAML can
            // bind buttons to them; each handler takes the command parameter as its only argument
            // and ignores it.
            DownloadErrorReports = new DelegateCommand(DownloadErrorReportButton_Click);
            DownloadSuccessReports = new DelegateCommand(DownloadSuccessReportButton_Click);
            ShowMapping = new DelegateCommand(ShowMappingButton_Click);
        }
        /// <summary>
        /// DataContext must already be an ImportViewModel here, because the cast and ClearEvents
        /// run before anything else. DataGrid starts as the file-data grid, and LoadTabs may later
        /// switch it to the error grid.
        /// </summary>
        public void Load(object sender, RoutedEventArgs e)
        {
            var ivm = (ImportViewModel) DataContext;
            DataGrid = gridView;
            ivm.ClearEvents();
            ivm.notifications += LoadTabs;
        }
        public ICommand DownloadErrorReports { get; private set; }
        public ICommand DownloadSuccessReports { get; private set; }
        public ICommand ShowMapping { get; private set; }
        public RadGridView DataGrid { get; private set; }
        public bool AllSelection { get; private set; }
        public void Resize(object sender, RoutedEventArgs e)
        {
            gridView.Width = ActualWidth;
            gridErrorView.Width = ActualWidth;
            gridSuccessView.Width = ActualWidth;
        }

        /// <summary>
        /// Handles a button inside an error-grid row whose CommandParameter is that row's entity.
        /// It finds the first mapping line whose Key equals the error's Field and uses that line's
        /// Display as the column name, because CreateColumn names columns by Display. For example,
        /// an error on Field "Amount" with a line Key "Amount" and Display "Trade Amount" focuses
        /// and opens the "Trade Amount" cell.
        /// </summary>
        public void SelectCell(object sender, RoutedEventArgs e)
        {
            var radButton = (RadButton) sender;
            var ivm = (ImportViewModel) DataContext;

            var row = ((RadButton) sender).ParentOfType<GridViewRow>();

            var priverioLine = (PRIVERIOEntity) radButton.CommandParameter;
            string toval = null;

            if (ivm.MappingConfig != null && priverioLine.ErrorMessage != null)
            {
                foreach (var ml in ivm.MappingConfig.Lines)
                {
                    if (priverioLine.ErrorMessage.Field == ml.Key)
                    {
                        toval = ml.Display;
                        break;
                    }
                }
            }
            // Both conditions are needed: a matched line can still lack a column, for instance
            // when a multi-line mapping put the line in a non-default group and LoadErrorColumns
            // skipped it.
            if (toval != null && gridErrorView.Columns[toval] != null)
            {
                // Select the cell you want to trigger

                gridErrorView.CurrentCellInfo = new GridViewCellInfo(row.DataContext, gridErrorView.Columns[toval]);

                // prepare for edit
                gridErrorView.Focus();

                if (gridErrorView.CurrentCell != null && gridErrorView.CurrentCell.IsInEditMode)
                {
                    // If the cell has been in edit mode - commit the edit
                    gridErrorView.CommitEdit();
                }

                // Begin the edit
                gridErrorView.BeginEdit();
            }
            else
            {
                // Shown when there is no mapping, the row has no ErrorMessage, no mapping line
                // matches the error's field, or the error grid has no column for that line.
                MessageBox.Show(Properties.Resources.NoSuggestion);
            }
        }

        /// <summary>
        /// Sets the Selected flag on every entity to the checkbox state. An indeterminate (null)
        /// check state counts as unchecked, because only true passes the test. Rebind makes the
        /// grid re-read the flags so the row checkboxes show the change.
        /// </summary>
        public void SelectRows(CheckBox checkBox, ObservableCollection<PRIVERIOEntity> data, RadGridView grid)
        {
            if (checkBox.IsChecked == true)
            {
                foreach (var entity in data)
                    entity.Selected = true;
            }
            else
            {
                foreach (var entity in data)
                    entity.Selected = false;
            }
            grid.Rebind();
        }
        /// <summary>
        /// Header-checkbox handler for the file-data grid; SelectErrorRows below does the same for
        /// the error grid and its rows.
        /// </summary>
        public void SelectDataRows(object sender, RoutedEventArgs e)
        {
            var ivm = (ImportViewModel) DataContext;
            var checkBox = (CheckBox)sender;
            SelectRows(checkBox,ivm.FileData,gridView);
        }
        public void SelectErrorRows(object sender, RoutedEventArgs e)
        {
            var ivm = (ImportViewModel) DataContext;
            var checkBox = (CheckBox)sender;
            SelectRows(checkBox,ivm.ErrorFileData, gridErrorView);
        }
        /// <summary>
        /// Unlike the error and success loaders, this one falls back to the field mapping manager's
        /// current mapping when the view model has none. It returns without touching the grid only
        /// when both are null.
        /// </summary>
        public void LoadDataColumns()
        {
            var ivm = (ImportViewModel) DataContext;
            dropDownData.Clear();
            MappingConfig mappingConfig = ivm.MappingConfig;
            if (mappingConfig == null)
                mappingConfig = ivm.FieldMappingManager.GetCurrentMapping();

            if (mappingConfig == null) return;
            var isMulti = mappingConfig.Type == Mapping.MappingType.MULTI_LINE_MULTI_COLUMN;
            // Removes columns from the end down to index 2, so the two fixed leading columns stay
            // and the indexes still to be removed do not shift. With six columns it removes 5, 4,
            // 3 and 2.
            for (int i = gridView.Columns.Count - 1; i > 1; --i)
                gridView.Columns.RemoveAt(i);
            var uniqueNameList = new Dictionary<string, bool>();
            foreach (var line in mappingConfig.Lines)
            {
                if (line.Selected)
                {
                    bool exist = false;
                    // This duplicate check compares the Display text before any "#n" suffix is
                    // stripped below, so it catches only exact matches with columns already in the
                    // grid.
                    foreach (GridViewColumn exsistingColumn in gridView.Columns)
                    {
                        if (exsistingColumn.UniqueName == line.Display)
                        {
                            exist = true;
                            break;
                        }
                    }
                    // In multi-line mappings, lines that have a group lose every "#" plus digits
                    // in Display; "Price#2" becomes "Price". The change is written onto the shared
                    // MappingLine, so the later loaders and SelectCell see the stripped name.
                    if(isMulti && !string.IsNullOrEmpty(line.LineGroup))
                        line.Display = Regex.Replace(line.Display, @"#\d+", string.Empty);
                    // Lines in a non-default group whose stripped name already has a column are
                    // skipped, so repeated groups share one column. For example, "Price#1" in
                    // group "default" adds "Price", and "Price#2" in group "g2" then strips to
                    // "Price" and is skipped.
                    if(isMulti && !string.IsNullOrEmpty(line.LineGroup) && line.LineGroup != "default" && uniqueNameList.ContainsKey(line.Display) )
                        exist = true;

                    if (!exist)
                    {
                        if (!uniqueNameList.ContainsKey(line.Display))
                            uniqueNameList.Add(line.Display, true);
                        var column = CreateColumn(gridView, line,false);
                        gridView.Columns.Add(column);
                    }
                }
            }
            gridView.Rebind();
            gridView.Width = ActualWidth;
        }

        /// <summary>
        /// Names the first error-grid column and returns early, with no fallback mapping, when the
        /// view model has no MappingConfig. Three leading columns (indexes 0 to 2) are kept while
        /// the mapped ones are rebuilt.
        /// </summary>
        public void LoadErrorColumns()
        {
            var ivm = (ImportViewModel) DataContext;
            gridErrorView.Columns[0].Name = "TransView";
            MappingConfig mappingConfig = ivm.MappingConfig;
            if (mappingConfig == null)
                return;

            var isMulti = mappingConfig.Type == Mapping.MappingType.MULTI_LINE_MULTI_COLUMN;
            for (int i = gridErrorView.Columns.Count - 1; i > 2; --i)
                gridErrorView.Columns.RemoveAt(i);

            foreach (var line in mappingConfig.Lines)
            {
                if (line.Selected)
                {
                    bool exist = false;
                    foreach (GridViewColumn exsistingColumn in gridErrorView.Columns)
                    {
                        if (exsistingColumn.UniqueName == line.Display)
                        {
                            exist = true;
                            break;
                        }
                    }

                    // In multi-line mode, every line in a non-default group is left out of the
                    // error grid, and lines in the "default" group get the "#n" suffix stripped
                    // before their column is built. Lines with no group are handled as in
                    // single-line mode.
                    if (isMulti)
                    {
                        if(string.IsNullOrEmpty(line.LineGroup)==false && line.LineGroup != "default")
                            exist = true;
                        if (string.IsNullOrEmpty(line.LineGroup) == false && line.LineGroup == "default")
                            line.Display = Regex.Replace(line.Display, @"#\d+", string.Empty);
                    }
                    if (!exist)
                    {
                        var column = CreateColumn(gridErrorView, line,false);
                        gridErrorView.Columns.Add(column);
                    }
                }
            }

            gridErrorView.Rebind();
            gridErrorView.Width = ActualWidth;
            // After rebinding, scrolls to the first row and first column so a refreshed error list
            // starts at its top-left; the completion callback does nothing.
            if (gridErrorView.Items != null && gridErrorView.Items.Count > 0)
            {
                if(gridErrorView.Columns != null)
                    gridErrorView.ScrollIntoViewAsync(gridErrorView.Items[0], gridErrorView.Columns[0],f => { });
            }
        }

        /// <summary>
        /// Mirrors LoadErrorColumns with the same multi-line rules, but keeps two leading columns
        /// and builds read-only columns with no edit template.
        /// </summary>
        public void LoadSuccessColumns()
        {
            var ivm = (ImportViewModel) DataContext;
            MappingConfig mappingConfig = ivm.MappingConfig;
            if (mappingConfig == null)
                return;

            var isMulti = mappingConfig.Type == Mapping.MappingType.MULTI_LINE_MULTI_COLUMN;
            for (int i = gridSuccessView.Columns.Count - 1; i > 1; --i)
                gridSuccessView.Columns.RemoveAt(i);

            foreach (var line in mappingConfig.Lines)
            {
                if (line.Selected)
                {
                    bool exist = false;
                    foreach (GridViewColumn exsistingColumn in gridSuccessView.Columns)
                    {
                        if (exsistingColumn.UniqueName == line.Display)
                        {
                            exist = true;
                            break;
                        }
                    }

                    if (isMulti)
                    {
                        if(string.IsNullOrEmpty(line.LineGroup)==false && line.LineGroup != "default")
                            exist = true;
                        if (string.IsNullOrEmpty(line.LineGroup) == false && line.LineGroup == "default")
                            line.Display = Regex.Replace(line.Display, @"#\d+", string.Empty);
                    }
                    if (!exist)
                    {
                        var column = CreateColumn(gridSuccessView, line,true);
                        gridSuccessView.Columns.Add(column);
                    }
                }
            }

            gridSuccessView.Rebind();
            gridSuccessView.Width = ActualWidth;
        }

        private void ErrorGridLoaded(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the notifying thread until the UI thread has rebuilt the
        /// columns in the order data, success, error. Any exception is logged and swallowed, so the
        /// caller never sees it.
        /// </summary>
        private void LoadTabs()
        {  
            // we are not on the GUI thread
            Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    var ivm = (ImportViewModel)DataContext;
                    LoadDataColumns();
                    LoadSuccessColumns();
                    LoadErrorColumns();
                
                    // DataGrid switches to the error grid when either result list has rows, even
                    // if only successes exist; with three successes and no errors it still becomes
                    // gridErrorView.
                    if (ivm.SuccessFileData != null || ivm.ErrorFileData != null)
                        if ((ivm.SuccessFileData != null && ivm.SuccessFileData.Count > 0) || (ivm.ErrorFileData != null && ivm.ErrorFileData.Count > 0))
                            DataGrid = gridErrorView;
                
                    // The tab preference is unprocessed file rows first, then errors, then
                    // successes. When all three lists are empty or null, the current tab stays as
                    // it is.
                    if (ivm.FileData !=null && ivm.FileData.Count > 0){
                        Tabs.SelectedIndex = 0;
                        Tabs.TabIndex = 0;
                    }else if (ivm.ErrorFileData != null && ivm.ErrorFileData.Count > 0){
                        Tabs.SelectedIndex = 1;
                        Tabs.TabIndex = 1;
                    }else if (ivm.SuccessFileData != null && ivm.SuccessFileData.Count > 0){
                        Tabs.SelectedIndex = 2;
                        Tabs.TabIndex = 2;
                    }


                }catch (Exception e)
                {
                    LOG.Error("error processing on data changed notification for tab HERE!!!", e);
                }
            }));
        }

        private void SuccessGridLoaded(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Header and UniqueName both come from line.Display, which the column loaders and
        /// SelectCell look up. Cell values bind to the property path in line.Key on each row
        /// entity. Width sizes to the header but never drops below 120.
        /// </summary>
        public GridViewDataColumn CreateColumn(RadGridView radgridview, MappingLine line,bool success)
        {

            var column = new GridViewDataColumn();
            column.Header = line.Display;
            column.Width = GridViewLength.SizeToHeader;
            column.MinWidth = 120;
            
            if (!success)
            {
                // Only editable columns get a TextBox edit template bound two-way, so edits typed
                // into the error or data grid write back to the entity field.
                var itemTemplate1 = new DataTemplate();
                // create the FrameworkElementFactory for the editing TextBox
                var fCellEditElement = new FrameworkElementFactory(typeof(TextBox));

                // point the Text property of the TextBox to the mapped field
                var cellBinding = new Binding(line.Key)
                {
                    Mode = BindingMode.TwoWay
                };
                fCellEditElement.SetBinding(TextBox.TextProperty, cellBinding);

                itemTemplate1.VisualTree = fCellEditElement;
                // Seal freezes the built template so the grid can share it across all cells of the
                // column.
                itemTemplate1.Seal();

                column.CellEditTemplate = itemTemplate1;
            }

            var itemTemplate = new DataTemplate();
            // create the FrameworkElementFactory for the TextBlock
            var fCellElement = new FrameworkElementFactory(typeof(TextBlock));

            // point the Text property of the TextBlock to the mapped field
            var cellEditBinding = new Binding(line.Key);
            cellEditBinding.Mode = BindingMode.TwoWay;
            fCellElement.SetBinding(TextBlock.TextProperty, cellEditBinding);

            itemTemplate.VisualTree = fCellElement;
            itemTemplate.Seal();

            column.CellTemplate = itemTemplate;

            column.UniqueName = line.Display;
            // The display binding is reused as DataMemberBinding, which gives the grid the value
            // path it uses for sorting and filtering the column.
            column.DataMemberBinding = cellEditBinding;
            
            // Success columns are read-only, so succeeded rows can only be viewed and exported.
            if(success)
                column.IsReadOnly = true;

            return column;
        }

        /// <summary>
        /// Exports the error grid as CSV through GridHelper, using the current view model.
        /// </summary>
        private void DownloadErrorReportButton_Click(object sender)
        {
            var ivm = (ImportViewModel) DataContext;
            GridHelper.Download(ivm,gridErrorView, null, FileFormat.CSV);
        }

        private void DownloadSuccessReportButton_Click(object sender)
        {
            var ivm = (ImportViewModel) DataContext;
            GridHelper.Download(ivm, gridSuccessView, null, FileFormat.CSV);
        }

        /// <summary>
        /// Opens the mapping editor on the same view model, with the localized "Mapping" title.
        /// </summary>
        private void ShowMappingButton_Click(object sender)
        {
            var ivm = (ImportViewModel) DataContext;
            UIManager.ShowUserControl(new MappingControl(), ivm, Properties.Resources.Mapping);
        }

        /// <summary>
        /// A mouse handler already runs on the UI thread, so Invoke here runs the delegate at once;
        /// the clicked image is passed on as the sender to OnShowTransaction.
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke((Action) (() =>
            {
                var viewModel = (ImportViewModel) DataContext;
                viewModel.OnShowTransaction(sender);
            }));


        }

        public void UnloadedEvents(object sender, RoutedEventArgs e)
        {
            var vm = (ImportViewModel)DataContext;
        }

        /// <summary>
        /// Scrolls the grid to its selected row. It returns when the sender is not a RadGridView or
        /// the selection was cleared.
        /// </summary>
        void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            var grid = sender as RadGridView;

            if (grid == null || grid.SelectedItem == null)
                return;

            grid.ScrollIntoView(grid.SelectedItem);
        }

    }
}
