/*
 * Shows the records of an import in three Telerik grids on tabs: the data grid, the error grid and
 * the success grid. The constructor wires resizing and the report and mapping commands. Load must
 * run before anything else, because it is the only place that subscribes LoadTabs to the view
 * model's notifications. Each notification rebuilds the columns of all three grids from the
 * selected lines of the mapping configuration through CreateColumn, then picks a tab. The
 * select-all check boxes and SelectCell act on the same ImportViewModel, which every handler reads
 * by casting DataContext.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for ImportStep3.xaml
    /// </summary>
    public partial class ImportStep3 : UserControl
    {
        /// <summary>
        /// for logging
        /// </summary>
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(ImportStep3));
        /// <summary>
        /// Created empty in the constructor and emptied at the start of every LoadDataColumns call.
        /// </summary>
        private Dictionary<string, ObservableCollection<ListEntity>> dropDownData;
        /// <summary>
        /// Constructor for ImportStep3 UserControl.
        /// Initializes the UserControl and commands.
        /// </summary>
        public ImportStep3()
        {
            InitializeComponent();
            // Resize takes RoutedEventArgs, which SizeChangedEventArgs derives from, so it can
            // serve as the SizeChanged handler.
            SizeChanged += Resize;
           

            // Each command wraps a private handler that reads DataContext only when it runs, so no
            // view model is needed at construction time.
            DownloadErrorReports = new DelegateCommand(DownloadErrorReportButton_Click);
            DownloadSuccessReports = new DelegateCommand(DownloadSuccessReportButton_Click);
            ShowMapping = new DelegateCommand(ShowMappingButton_Click);
            dropDownData = new Dictionary<string, ObservableCollection<ListEntity>>();
        }

        /// <summary>
        /// Initializes the ImportStep3 UserControl when it is loaded.
        /// Loads the tabs and columns for the data grids.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        public void Load(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext is some other type, and a null DataContext makes the
            // ClearEvents call below throw.
            var context = (ImportViewModel)DataContext;
            // DataGrid starts as the main data grid; LoadTabs may later point it at the error
            // grid.
            DataGrid = gridView;
            context.ClearEvents();
            // ClearEvents is called before LoadTabs is added, and every later raise of
            // notifications rebuilds the columns of all three grids.
            context.notifications += LoadTabs;
        }

        /// <summary>
        /// Resizes the columns of the DataGrid according to the actual width of the UserControl.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        public void Resize(object sender, RoutedEventArgs e)
        {
            // Only the grid widths follow the control; column widths are set per column in
            // CreateColumn.
            gridView.Width = ActualWidth;
            gridErrorView.Width = ActualWidth;
            gridSuccessView.Width = ActualWidth;
        }

        /// <summary>
        /// Selects the cell of the DataGrid corresponding to the error message.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        public void SelectCell(object sender, RoutedEventArgs e)
        {
            // The sender must be a RadButton whose CommandParameter is the row's record, and the
            // row is found by walking up from the button.
            var radbutton = (RadButton)sender;
            var context = (ImportViewModel)DataContext;
            var row = radbutton.ParentOfType<GridViewRow>();
            var record = (PRIVERIOEntity)radbutton.CommandParameter;
            string value = null;

            // With no mapping or no error on the record, value stays null and the no-suggestion
            // message is shown.
            if (context.MappingConfig != null && record.ErrorMessage != null)
            {
                foreach (MappingLine line in context.MappingConfig.Lines)
                {

                    // The first mapping line whose Key equals the error's field wins, and its
                    // Display text names the column.
                    if (record.ErrorMessage.Field == line.Key)
                    {
                        value = line.Display;
                        break;
                    }
                }
            }

            // Columns are looked up by Display text, which CreateColumn uses as each column's
            // UniqueName.
            if (value != null && gridErrorView.Columns[value] != null)
            {

                // Targets the clicked row's item in the column of the field in error.
                gridErrorView.CurrentCellInfo = new GridViewCellInfo(row.DataContext, gridErrorView.Columns[value]);
                gridErrorView.Focus();
                // A cell that is already being edited is committed first, so that BeginEdit opens
                // the new cell.
                if (gridErrorView.CurrentCell != null && gridErrorView.CurrentCell.IsInEditMode)
                {
                    gridErrorView.CommitEdit();
                }

                gridErrorView.BeginEdit();
            }
            else
            {
                // This message appears when there is no mapping, no error on the record, no
                // mapping line for the error's field, or no error-grid column for that line.
                MessageBox.Show(Properties.Resources.NoSuggestion);
            }
        }
        /// <summary>
        /// Marks every record as selected when the box is checked; an unchecked or indeterminate
        /// box (IsChecked false or null) clears them all.
        /// </summary>
        public void SelectRows(CheckBox checkBox, ObservableCollection<PRIVERIOEntity> data, RadGridView grid)
        {
            if (checkBox.IsChecked == true)
            {
                foreach (PRIVERIOEntity line in data)
                {
                    line.Selected = true;
                }
            }
            else
            {
                foreach (PRIVERIOEntity line in data)
                {
                    line.Selected = false;
                }
            }
            // Rebind makes the grid show the changed Selected values.
            grid.Rebind();
        }

        public bool AllSelection { get; private set; }       

        public void SelectDataRows(object sender, RoutedEventArgs e)
        {
            var context = (ImportViewModel)DataContext;
            var checkBox = (CheckBox)sender;
            // Acts on the file data in the main grid.
            SelectRows(checkBox, context.FileData, gridView);
            
        }

        public void SelectErrorRows(object sender, RoutedEventArgs e)
        {
            var context = (ImportViewModel)DataContext;
            var checkBox = (CheckBox)sender;
            // Acts on the error records in the error grid.
            SelectRows(checkBox, context.ErrorFileData, gridErrorView);
        }

        #region Data Columns

        /// <summary>
        /// Gets the command to download the error report.
        /// </summary>
        public ICommand DownloadErrorReports { get; private set; }

        /// <summary>
        /// Gets the command to download the success report.
        /// </summary>
        public ICommand DownloadSuccessReports { get; private set; }

        /// <summary>
        /// Gets the command to show the mapping.
        /// </summary>
        public ICommand ShowMapping { get; private set; }

        /// <summary>
        /// Gets or sets the DataGrid control for the ImportStep3 UserControl.
        /// </summary>
        public RadGridView DataGrid { get; private set; }

        /// <summary>
        /// Loads the columns for the data DataGrid.
        /// </summary>
        public void LoadDataColumns()
        {
            // Unlike the error and success loaders, this one falls back to the field mapping
            // manager's current mapping when the view model has none.
            var context = (ImportViewModel)DataContext;
            dropDownData.Clear();
            var config = context.MappingConfig;

            if (config == null)
            {
                config = context.FieldMappingManager.GetCurrentMapping();
            }

            if (config == null)
            {
                // With no mapping at all, the existing columns are left as they are.
                return;
            }

            // For multi-line multi-column mappings, lines that belong to a group are merged by
            // their display name.
            var addColumn = config.Type == MappingType.MULTI_LINE_MULTI_COLUMN;

            //Leave first 2 columns
            for (var i = gridView.Columns.Count - 1; i > 1; i--)
            {
                gridView.Columns.RemoveAt(i);
            }
            
            // Records the display names already turned into columns during this pass.
            var dict = new Dictionary<string, bool>();

            foreach (var line in config.Lines)
            {
                if (line.Selected)
                {
                    var found = false;

                    // This check sees the Display text before the bracket suffix below is removed.
                    foreach (var column in gridView.Columns)
                    {
                        if (column.UniqueName == line.Display)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (addColumn && !string.IsNullOrEmpty(line.LineGroup))
                    {
                        // Removes a space followed by a bracketed part that ends in digits, so
                        // "Amount [1]" becomes "Amount". It changes Display on the shared mapping
                        // line itself, so the error and success loaders and SelectCell later see
                        // the shortened name.
                        line.Display = System.Text.RegularExpressions.Regex.Replace(line.Display, @"\s\[.*\d+\]", string.Empty);
                    }

                    // In grouped lines other than ADDTNL_INFO, a line whose shortened name is
                    // already present is skipped. For example, "Amount [1]" and "Amount [2]" give
                    // a single "Amount" column, while ADDTNL_INFO lines with the same shortened
                    // name each get a column.
                    if (addColumn && !string.IsNullOrEmpty(line.LineGroup) && line.LineGroup != "ADDTNL_INFO" && dict.ContainsKey(line.Display))
                    {
                        found = true;
                    }

                    if (!found)
                    {
                        if (!dict.ContainsKey(line.Display))
                        {
                            dict.Add(line.Display, true);
                        }

                        // Passing false makes the column editable through a TextBox template.
                        var column = CreateColumn(gridView, line, false);
                        
                        gridView.Columns.Add(column);
                    }
                }
            }

            gridView.Rebind();
            gridView.Width = ActualWidth;
        }

        /// <summary>
        /// Loads the columns for the error DataGrid.
        /// </summary>
        public void LoadErrorColumns()
        {
            var context = (ImportViewModel)DataContext;
            // Names the first fixed column of the error grid.
            this.gridErrorView.Columns[0].Name = "controlColumn";

            // There is no fallback mapping here, so the error grid is only rebuilt when the view
            // model has a MappingConfig.
            var config = context.MappingConfig;
            if (config == null)
            {
                return;
            }

            var addColumn = config.Type == MappingType.MULTI_LINE_MULTI_COLUMN;

            //Leave first 3 columns
            for (var i = gridErrorView.Columns.Count - 1; i > 2; i--)
            {
                gridErrorView.Columns.RemoveAt(i);
            }

            foreach (var line in config.Lines)
            {
                if (line.Selected)
                {
                    var found = false;

                    foreach (var column in gridErrorView.Columns)
                    {
                        if (column.UniqueName == line.Display)
                        {
                            found = true;
                            break;
                        }
                    }

                    // In multi-line multi-column mappings, grouped lines outside ADDTNL_INFO get
                    // no column in this grid at all.
                    if (addColumn && !string.IsNullOrEmpty(line.LineGroup) && line.LineGroup != "ADDTNL_INFO")
                    {
                        found = true;
                    }

                    if (addColumn && !string.IsNullOrEmpty(line.LineGroup) && line.LineGroup == "ADDTNL_INFO")
                    {
                        // When LoadTabs runs, LoadDataColumns has already shortened these names on
                        // the same configuration, so this usually leaves them unchanged.
                        line.Display = System.Text.RegularExpressions.Regex.Replace(line.Display, @"\s\[.*\d+\]", string.Empty);
                    }
                    
                    if (!found)
                    {
                        var column = CreateColumn(gridErrorView, line, false);

                        gridErrorView.Columns.Add(column);
                    }
                }
            }

            gridErrorView.Rebind();
            gridErrorView.Width = ActualWidth;
            // After the rebind, scrolls to the first item and first column; the completion
            // callback does nothing.
            if (gridErrorView.Items != null && gridErrorView.Items.Count > 0 && gridErrorView.Columns != null)
            {
                gridErrorView.ScrollIntoViewAsync(gridErrorView.Items[0], gridErrorView.Columns[0],
                    f => { });
            }
        }

        /// <summary>
        /// Loads the columns for the success DataGrid.
        /// </summary>
        public void LoadSuccessColumns()
        {
            // Follows the same rules as LoadErrorColumns but keeps two fixed columns and builds
            // read-only columns.
            var config = ((ImportViewModel)DataContext).MappingConfig;

            if (config == null)
            {
                return;
            }

            var addColumn = config.Type == MappingType.MULTI_LINE_MULTI_COLUMN;

            //Leave first 2 columns
            for (var i = gridSuccessView.Columns.Count - 1; i > 1; i--)
            {
                gridSuccessView.Columns.RemoveAt(i);
            }

            foreach (var line in config.Lines)
            {
                if (line.Selected)
                {
                    var found = false;

                    foreach (var column in gridSuccessView.Columns)
                    {
                        if (column.UniqueName == line.Display)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (addColumn && !string.IsNullOrEmpty(line.LineGroup) && line.LineGroup != "ADDTNL_INFO")
                    {
                        found = true;
                    }

                    if (addColumn && !string.IsNullOrEmpty(line.LineGroup) && line.LineGroup == "ADDTNL_INFO")
                    {
                        line.Display = System.Text.RegularExpressions.Regex.Replace(line.Display, @"\s\[.*\d+\]", string.Empty);
                    }

                    if (!found)
                    {
                        // Passing true gives a read-only column with no edit template.
                        var column = CreateColumn(gridSuccessView, line, true);

                        gridSuccessView.Columns.Add(column);
                    }
                }
            }

            gridSuccessView.Rebind();
            gridSuccessView.Width = ActualWidth;
        }

        private void ErrorGridLoaded(object sender, System.EventArgs e)
        {
        }

        private void LoadTabs()
        {
            // Invoke runs the rebuild on the control's dispatcher thread and blocks the raiser of
            // notifications until it finishes.
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    var context = (ImportViewModel)DataContext;

                    // Data columns are loaded first because they shorten grouped Display names
                    // that the other two loaders then compare against.
                    LoadDataColumns();
                    LoadSuccessColumns();
                    LoadErrorColumns();

                    // If either the success or the error collection has rows, DataGrid becomes the
                    // error grid, even when only success rows exist.
                    if (context.SuccessFileData != null || context.ErrorFileData != null)
                    {
                        if ((context.SuccessFileData != null && context.SuccessFileData.Count > 0) || (context.ErrorFileData != null && context.ErrorFileData.Count > 0))
                        {
                            DataGrid = gridErrorView;
                        }
                    }

                    // Tab priority is data, then errors, then successes; when all three are empty
                    // the selected tab stays as it was.
                    if (context.FileData != null && context.FileData.Count > 0)
                    {
                        Tabs.SelectedIndex = 0;
                        Tabs.TabIndex = 0;
                    }
                    else if (context.ErrorFileData != null && context.ErrorFileData.Count > 0)
                    {
                        Tabs.SelectedIndex = 1;
                        Tabs.TabIndex = 1;
                    }
                    else if (context.SuccessFileData != null && context.SuccessFileData.Count > 0)
                    {
                        Tabs.SelectedIndex = 2;
                        Tabs.TabIndex = 2;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and not rethrown, so a failed rebuild leaves the grids
                    // partly loaded.
                    LOG.Error("ImportStep3.LoadTabs() Error", ex);
                }
            }));
            
        }

        #endregion

        private void SuccessGridLoaded(object sender, System.EventArgs e)
        {
        }

        #region Event Handlers

        public GridViewDataColumn CreateColumn(RadGridView radgridview, MappingLine line, bool success)
        {
            // The header and UniqueName come from line.Display, while the binding path comes from
            // line.Key, so the displayed name and the bound property can differ.
            var column = new GridViewDataColumn();
            column.Header = line.Display;


            // Sized to its header but never narrower than 120 pixels.
            column.Width = GridViewLength.SizeToHeader;
            column.MinWidth = 120;

            if (!success)
            {
                var editTemplate = new DataTemplate();

                var editFactory = new FrameworkElementFactory(typeof(TextBox));
                // The edit TextBox writes back to the record's Key property through a two-way
                // binding.
                var editBinder = new Binding(line.Key);
                editBinder.Mode = BindingMode.TwoWay;
                editFactory.SetBinding(TextBox.TextProperty, editBinder);

                editTemplate.VisualTree = editFactory;
                // The template is sealed once it is built, so it can no longer be changed.
                editTemplate.Seal();

                column.CellEditTemplate = editTemplate;
            }

            var cellTemplate = new DataTemplate();
            var visualFactory = new FrameworkElementFactory(typeof(TextBlock));
            // The same binding object serves the display template and the column's
            // DataMemberBinding.
            var binder = new Binding(line.Key);

            binder.Mode = BindingMode.TwoWay;

            visualFactory.SetBinding(TextBlock.TextProperty, binder);

            cellTemplate.VisualTree = visualFactory;
            cellTemplate.Seal();

            column.CellTemplate = cellTemplate;
            column.UniqueName = line.Display;
            column.DataMemberBinding = binder;
            if (success)
            {
                column.IsReadOnly = true;
            }
            return column;
        }

        private void DownloadErrorReportButton_Click(object sender)
        {
            var context = (ImportViewModel)DataContext;
            // Exports the error grid in CSV format through the shared grid helper.
            GridHelper.Download(context, gridErrorView, null, FileFormat.CSV);
        }

        private void DownloadSuccessReportButton_Click(object sender)
        {
            var context = (ImportViewModel)DataContext;
            // Exports the success grid in CSV format.
            GridHelper.Download(context, gridSuccessView, null, FileFormat.CSV);
        }

        private void ShowMappingButton_Click(object sender)
        {
            var context = (ImportViewModel)DataContext;
            // Opens the mapping editor on the same view model, with the localized Mapping title.
            UIManager.ShowUserControl(new MappingControl(), context, Properties.Resources.Mapping);
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes the clicked element to the view model so it can show the related transaction.
            Dispatcher.Invoke(new Action(() =>
                {
                    ((ImportViewModel) DataContext).OnShowTransaction(sender);
                }));

        }

        public void UnloadedEvents(object sender, RoutedEventArgs e)
        {
            var context = (ImportViewModel)DataContext;
        }


        #endregion
        

        private void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Only a RadGridView sender with a selected item is scrolled, so the selection stays
            // visible.
            var myGridView = sender as RadGridView;

            if (myGridView != null && myGridView.SelectedItem != null)
                myGridView.ScrollIntoView(myGridView.SelectedItem);
        }



    }
}
