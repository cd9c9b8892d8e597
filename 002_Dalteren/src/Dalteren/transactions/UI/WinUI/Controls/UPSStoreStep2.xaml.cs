/*
 * Code-behind for a wizard step that shows imported records in three Telerik grids: all rows, rows
 * with errors, and rows that succeeded. The view model in DataContext supplies the data and a
 * mapping configuration. Its notifications event drives LoadTabs, which rebuilds the error and
 * success columns from the selected mapping lines and picks the tab to show. Each generated column
 * takes its header and UniqueName from a line's Display and binds to the line's Key. SelectCell
 * uses that name to jump from an error's field to the matching editable cell. Load must run before
 * notifications arrive, because it attaches the handler and sets the initial DataGrid.
 */
using log4net.Repository.Hierarchy;
using OFXSharp;
using Quartz.Util;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.PRIVERIO;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Data.PropertyGrid;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Label = System.Windows.Controls.Label;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for UPSStoreStep2.xaml
    /// </summary>
    public partial class UPSStoreStep2 : UserControl
    {
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(UPSStoreStep2));
        public UPSStoreStep2()
        {
            InitializeComponent();
            // Resize takes RoutedEventArgs, and SizeChangedEventArgs derives from it, so the
            // handler can subscribe directly to SizeChanged.
            SizeChanged += Resize;
            // Each command wraps a private handler and is exposed as a read-only property so the
            // XAML can bind buttons to it.
            DownloadErrorReports = new DelegateCommand(DownloadErrorReportButton_Click);
            DownloadSuccessReports = new DelegateCommand(DownloadSuccessReportButton_Click);
            ShowMapping = new DelegateCommand(ShowMappingButton_Click);
            dropDownData = new Dictionary<string, ObservableCollection<ListEntity>>();
        }

        /// <summary>
        /// Sets the main grid as the current DataGrid, then subscribes LoadTabs to the view model's
        /// notifications so that later data changes rebuild the columns and tabs. ClearEvents runs
        /// before the subscription.
        /// </summary>
        public void Load(object sender, RoutedEventArgs e)
        {
            UPSStoreViewModel uPSStoreViewModel = (UPSStoreViewModel)this.DataContext;
            this.DataGrid = this.gridView;
            uPSStoreViewModel.ClearEvents();
            uPSStoreViewModel.notifications += LoadTabs;
        }

        /// <summary>
        /// Keeps all three grids as wide as the control, so columns added later lay out against the
        /// current width.
        /// </summary>
        public void Resize(object sender, RoutedEventArgs e)
        {
            this.gridView.Width = this.ActualWidth;
            this.gridErrorView.Width = this.ActualWidth;
            this.gridSuccessView.Width = this.ActualWidth;
        }
        /// <summary>
        /// Handles an error row's suggestion button, whose CommandParameter is the row's entity. It
        /// finds the first mapping line whose Key equals the error's Field and uses that line's
        /// Display as the column name. For example, Field "Amount" matching a line with Display
        /// "Total" puts the cursor in the "Total" column of that row. The lookup only works because
        /// CreateColumn sets each column's UniqueName to Display.
        /// </summary>
        public void SelectCell(object sender, RoutedEventArgs e)
        {
            RadButton button = (RadButton)sender;
            UPSStoreViewModel uPSStoreViewModel = (UPSStoreViewModel)this.DataContext;
            var row = button.ParentOfType<GridViewRow>();
            var priverioEntity = (PRIVERIOEntity)button.CommandParameter;
            string display = null;
            if (uPSStoreViewModel.MappingConfig != null)
            {
                if (priverioEntity.ErrorMessage != null)
                {
                    foreach (MappingLine line in uPSStoreViewModel.MappingConfig.Lines)
                    {
                        if (priverioEntity.ErrorMessage.Field == line.Key)
                        {
                            display = line.Display;
                            break;
                        }
                    }
                }
            }
            // A null display covers three cases: no mapping configuration, no error message, or no
            // line with a matching Key. All three show the no-suggestion message.
            if (display != null)
            {
                this.gridErrorView.CurrentCellInfo = new GridViewCellInfo(row.DataContext, this.gridErrorView.Columns[display]);
                this.gridErrorView.Focus();
                // Any edit already in progress is committed before BeginEdit, so the new cell can
                // enter edit mode and the pending value is not lost.
                if (this.gridErrorView.CurrentCell != null && this.gridErrorView.CurrentCell.IsInEditMode)
                {
                    this.gridErrorView.CommitEdit();
                }

                this.gridErrorView.BeginEdit();
            }
            else
            {
                MessageBox.Show(Properties.Resources.NoSuggestion);
            }

        }

        /// <summary>
        /// Sets Selected on every item to match the checkbox. An indeterminate checkbox (IsChecked
        /// null) counts as unchecked, so all items are cleared. Rebind makes the grid show the
        /// changed flags.
        /// </summary>
        public void SelectRows(CheckBox checkBox, ObservableCollection<PRIVERIOEntity> data, RadGridView grid)
        {
            if (checkBox.IsChecked == true)
            {
                foreach (var item in data)
                {
                    item.Selected = true;
                }
            }
            else
            {
                foreach (var item in data)
                {
                    item.Selected = false;
                }
            }
            grid.Rebind();

        }

        public void SelectErrorRows(object sender, RoutedEventArgs e)
        {
            UPSStoreViewModel uPSStoreViewModel = (UPSStoreViewModel)this.DataContext;
            var checkBox = (CheckBox)sender;
            SelectRows(checkBox, uPSStoreViewModel.ErrorFileData, this.gridErrorView);
        }
        /// <summary>
        /// These commands are assigned once in the constructor.
        /// </summary>
        public ICommand DownloadErrorReports { get; private set; }
        public ICommand DownloadSuccessReports { get; private set; }
        public ICommand ShowMapping { get; private set; }
        /// <summary>
        /// The grid currently treated as active: Load sets it to the main grid, and LoadTabs
        /// switches it to the error grid once either result set has rows.
        /// </summary>
        public RadGridView DataGrid { get; private set; }

        /// <summary>
        /// Rebuilds the error grid's mapping columns. Column 0 is renamed before the null-config
        /// check, so it is named even when there is no mapping.
        /// </summary>
        public void LoadErrorColumns()
        {
            UPSStoreViewModel uPSStoreViewModel = (UPSStoreViewModel)this.DataContext;
            this.gridErrorView.Columns[0].Name = "CheckboxCol";
            Dalteren.Mapping.MappingConfig mappingConfig = uPSStoreViewModel.MappingConfig;
            if (mappingConfig == null)
            {
                return;
            }

            bool isMultiColumn = mappingConfig.Type == MappingType.MULTI_LINE_MULTI_COLUMN;

            // Removes columns from the end down to index 3, keeping the first three fixed columns
            // and dropping those built by an earlier call.
            for (var i = this.gridErrorView.Columns.Count - 1; i > 2; i--)
            {
                this.gridErrorView.Columns.RemoveAt(i);
            }
            foreach (var item in mappingConfig.Lines)
            {
                if (item.Selected)
                {
                    bool colAlreadyExists = false;
                    foreach (var column in this.gridErrorView.Columns)
                    {
                        if (column.UniqueName == item.Display)
                        {
                            colAlreadyExists = true;
                            break;
                        }
                    }

                    // In a multi-line multi-column mapping, a line that belongs to any non-empty
                    // group other than the payment-type group never gets its own column.
                    if (isMultiColumn)
                    {
                        if (!string.IsNullOrEmpty(item.LineGroup) && !item.LineGroup.Equals(UPSStoreViewModel.PAYMENT_TYPE_MAPPING))
                        {
                           colAlreadyExists = true;
                        }
                    }

                    if (isMultiColumn)
                    {
                        // Removes a space-bracketed index such as " [2]" from Display. This
                        // rewrites the mapping line itself, so later Display lookups (SelectCell,
                        // later rebuilds) see the stripped name.
                        if (!string.IsNullOrEmpty(item.LineGroup) && item.LineGroup.Equals(UPSStoreViewModel.PAYMENT_TYPE_MAPPING))
                        {
                            item.Display = Regex.Replace(item.Display, @"\s\[(\d+)\]", string.Empty);
                        }
                    }

                    if (!colAlreadyExists)
                    {
                        var col = CreateColumn(this.gridErrorView, item, false);
                        this.gridErrorView.Columns.Add(col);
                    }                   
                    
                }
            }                       
            this.gridErrorView.Rebind();
            this.gridErrorView.Width = this.ActualWidth;

            // Scrolls back to the first row and first column after the rebuild, but only when
            // there are rows to scroll to.
            if (this.gridErrorView.Items != null && this.gridErrorView.Items.Count > 0 && this.gridErrorView.Columns != null)
            {
                this.gridErrorView.ScrollIntoViewAsync(this.gridErrorView.Items[0], this.gridErrorView.Columns[0], f => { });
            }
        }

        /// <summary>
        /// Rebuilds the success grid's columns the same way, except that only the first two columns
        /// are kept.
        /// </summary>
        public void LoadSuccessColumns()
        {
            UPSStoreViewModel uPSStoreViewModel = (UPSStoreViewModel)this.DataContext;
            Dalteren.Mapping.MappingConfig mappingConfig = uPSStoreViewModel.MappingConfig;
            if (mappingConfig == null)
            {
                return;
            }

            bool isMultiColumn = mappingConfig.Type == MappingType.MULTI_LINE_MULTI_COLUMN;

            for (var i = this.gridSuccessView.Columns.Count - 1; i > 1; i--)
            {
                this.gridSuccessView.Columns.RemoveAt(i);
            }
            foreach (var item in mappingConfig.Lines)
            {
                if (item.Selected)
                {
                    // Here the suffix is stripped before the duplicate check. Lines such as
                    // "Amount [1]" and "Amount [2]" both become "Amount", so only one column is
                    // added for them.
                    if (isMultiColumn)
                    {
                        if (!string.IsNullOrEmpty(item.LineGroup) && item.LineGroup.Equals(UPSStoreViewModel.PAYMENT_TYPE_MAPPING))
                        {
                            item.Display = Regex.Replace(item.Display, @"\s\[(\d+)\]", string.Empty);
                        }
                    }

                    bool colAlreadyExists = false;
                    foreach (var column in this.gridSuccessView.Columns)
                    {
                        if (column.UniqueName == item.Display)
                        {
                            colAlreadyExists = true;
                            break;
                        }
                    }

                    if (isMultiColumn)
                    {
                        if (!string.IsNullOrEmpty(item.LineGroup) && !item.LineGroup.Equals(UPSStoreViewModel.PAYMENT_TYPE_MAPPING))
                        {
                            colAlreadyExists = true;
                        }
                    }

                    if (!colAlreadyExists)
                    {
                        // Passing true makes the column read-only and gives it no edit template.
                        var col = CreateColumn(this.gridSuccessView, item, true);
                        this.gridSuccessView.Columns.Add(col);
                    }
                }
            }


            this.gridSuccessView.Rebind();
            this.gridSuccessView.Width = this.ActualWidth;
        }

        /// <summary>
        /// Runs the rebuild through Dispatcher.Invoke so that grid and tab changes happen on the UI
        /// thread whichever thread raised the notification. Exceptions are logged and not rethrown,
        /// so a failure leaves the step on its current tab.
        /// </summary>
        private void LoadTabs()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    UPSStoreViewModel uPSStoreViewModel = (UPSStoreViewModel)this.DataContext;
                    LoadSuccessColumns();
                    LoadErrorColumns();
                    if (uPSStoreViewModel.SuccessFileData != null || uPSStoreViewModel.ErrorFileData != null)
                    {
                        // The error grid becomes DataGrid if either the success set or the error
                        // set has at least one row.
                        if ((uPSStoreViewModel.SuccessFileData != null && uPSStoreViewModel.SuccessFileData.Count > 0) || (uPSStoreViewModel.ErrorFileData != null && uPSStoreViewModel.ErrorFileData.Count > 0))
                        {
                            this.DataGrid = this.gridErrorView;
                        }
                    }

                    // Tab priority is all rows (0), then errors (1), then successes (2). The first
                    // non-empty collection wins, and when all three are empty the selected tab
                    // stays unchanged.
                    if (uPSStoreViewModel.FileData != null && uPSStoreViewModel.FileData.Count > 0)
                    {
                        Tabs.SelectedIndex = 0;
                        Tabs.TabIndex = 0;
                    }
                    else if (uPSStoreViewModel.ErrorFileData != null && uPSStoreViewModel.ErrorFileData.Count > 0)
                    {
                        Tabs.SelectedIndex = 1;
                        Tabs.TabIndex = 1;
                    }
                    else if (uPSStoreViewModel.SuccessFileData != null && uPSStoreViewModel.SuccessFileData.Count > 0)
                    {
                        Tabs.SelectedIndex = 2;
                        Tabs.TabIndex = 2;
                    }
                }
                catch (Exception ex)
                {
                    LOG.Error("Error Occurred Loading tabs", ex);
                }
            }));
        }

        /// <summary>
        /// Builds a column whose header and UniqueName are line.Display and whose cells bind to the
        /// property path line.Key. The width fits the header, with a minimum of 120. Display and
        /// edit templates are built in code from FrameworkElementFactory and sealed before
        /// assignment.
        /// </summary>
        public GridViewDataColumn CreateColumn(RadGridView radgridview, MappingLine line, bool success)
        {
            GridViewDataColumn gridViewDataColumn = new GridViewDataColumn();
            gridViewDataColumn.Header = line.Display;
            gridViewDataColumn.Width = GridViewLength.SizeToHeader;
            gridViewDataColumn.MinWidth = 120;
            // Error columns get a TextBox edit template with a two-way binding, so a corrected
            // value is written back to the row entity's Key property.
            if (!success)
            {
                DataTemplate dataTemplate = new DataTemplate();

                FrameworkElementFactory factoryTextBox = new FrameworkElementFactory(typeof(TextBox));
                Binding bindingTextBox = new Binding(line.Key);
                bindingTextBox.Mode = BindingMode.TwoWay;
                factoryTextBox.SetBinding(TextBox.TextProperty, bindingTextBox);
                dataTemplate.VisualTree = factoryTextBox;
                dataTemplate.Seal();
                gridViewDataColumn.CellEditTemplate = dataTemplate;
            }
            DataTemplate dataTemplateTextblock = new DataTemplate();

            FrameworkElementFactory factoryTextblock = new FrameworkElementFactory(typeof(TextBlock));
            Binding bindingTextblock = new Binding(line.Key);
            bindingTextblock.Mode = BindingMode.TwoWay;
            factoryTextblock.SetBinding(TextBlock.TextProperty, bindingTextblock);
            dataTemplateTextblock.VisualTree = factoryTextblock;
            dataTemplateTextblock.Seal();
            gridViewDataColumn.CellTemplate = dataTemplateTextblock;

            gridViewDataColumn.UniqueName = line.Display;
            // DataMemberBinding reuses the display binding, so the column's data operations use
            // the same Key property as the cells.
            gridViewDataColumn.DataMemberBinding = bindingTextblock;
            // Success rows are results, so their columns cannot enter edit mode.
            if (success)
            {
                gridViewDataColumn.IsReadOnly = true;
            }
            return gridViewDataColumn;
        }

        /// <summary>
        /// Exports the error grid as CSV through GridHelper, using the view model in DataContext.
        /// </summary>
        private void DownloadErrorReportButton_Click(object sender)
        {
            GridHelper.Download((UPSStoreViewModel)this.DataContext, this.gridErrorView, null, Models.FileFormat.CSV);
        }

        /// <summary>
        /// Exports the success grid as CSV in the same way.
        /// </summary>
        private void DownloadSuccessReportButton_Click(object sender)
        {
            GridHelper.Download((UPSStoreViewModel)this.DataContext, this.gridSuccessView, null, Models.FileFormat.CSV);
        }

        /// <summary>
        /// Opens the mapping editor on the same view model, so changes there act on the
        /// MappingConfig that these columns are built from.
        /// </summary>
        private void ShowMappingButton_Click(object sender)
        {
            UPSStoreViewModel uPSStoreViewModel = (UPSStoreViewModel)this.DataContext;
            UIManager.ShowUserControl(new MappingControl(), uPSStoreViewModel, Properties.Resources.Mapping);
        }

        /// <summary>
        /// Forwards the clicked element to the view model's OnShowTransaction on the UI thread.
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                ((UPSStoreViewModel)this.DataContext).OnShowTransaction(sender);
            }));
        }

        private Dictionary<string, ObservableCollection<PRIVERIO.ListEntity>> dropDownData;
        /// <summary>
        /// When a grid's selection changes, it scrolls the new selection into view. A null sender
        /// or empty selection is ignored.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            var grid = sender as RadGridView;
            if (grid != null && grid.SelectedItem != null)
            {
                grid.ScrollIntoView(grid.SelectedItem);
            }
        }
    }
}
