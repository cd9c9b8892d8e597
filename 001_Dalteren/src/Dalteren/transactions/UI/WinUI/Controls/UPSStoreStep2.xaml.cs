/*
 * Builds and refreshes two Telerik grids, one for error rows and one for success rows, from the
 * mapping configuration held by a UPSStoreViewModel. Load subscribes LoadTabs to the view model's
 * notifications. Each notification runs LoadTabs on the UI thread: it rebuilds the success columns
 * and then the error columns, and picks which tab to show. CreateColumn makes every dynamic
 * column, with its header and UniqueName from a mapping line's Display and its binding path from
 * its Key. SelectCell relies on that naming to jump to the column for an error's field. Button
 * commands export either grid as CSV or open the mapping editor over the same view model.
 */
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for UPSStoreStep2.xaml
    /// </summary>
    public partial class UPSStoreStep2 : UserControl
    {
        /// <summary>
        /// Shared by all instances; in this class it records only the exceptions caught in
        /// LoadTabs.
        /// </summary>
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(UPSStoreStep2));

        Dictionary<string, ObservableCollection<ListEntity>> dropDownData;

        public UPSStoreStep2()
        {
            InitializeComponent();
            // Keeps all three grids as wide as the control whenever the control's size changes.
            this.SizeChanged += new SizeChangedEventHandler(this.Resize);

            // The commands are created once here and exposed through the public ICommand
            // properties below; their handlers ignore the command parameter.
            this.DownloadErrorReports = new DelegateCommand(this.DownloadErrorReportButton_Click);
            this.DownloadSuccessReports = new DelegateCommand(this.DownloadSuccessReportButton_Click);

            this.ShowMapping = new DelegateCommand(this.ShowMappingButton_Click);

            dropDownData = new Dictionary<string, ObservableCollection<ListEntity>>();

        }

        /// <summary>
        /// Expects DataContext to already be a UPSStoreViewModel, since the cast throws otherwise.
        /// It makes the main grid the initial DataGrid and hooks LoadTabs to view-model
        /// notifications.
        /// </summary>
        public void Load(object sender, RoutedEventArgs e)
        {
            UPSStoreViewModel dataContext = (UPSStoreViewModel)this.DataContext;
            this.DataGrid = this.gridView;
            // Runs before the subscription, so whatever ClearEvents removes cannot include the
            // LoadTabs handler added next.
            dataContext.ClearEvents();
            dataContext.notifications += this.LoadTabs;
        }

        /// <summary>
        /// LoadErrorColumns and LoadSuccessColumns apply the same width again after they rebuild
        /// their columns.
        /// </summary>
        public void Resize(object sender, RoutedEventArgs e)
        {
            this.gridView.Width = this.ActualWidth;
            this.gridErrorView.Width = this.ActualWidth;
            this.gridSuccessView.Width = this.ActualWidth;
        }
        /// <summary>
        /// Handler for the edit button in an error row; its CommandParameter must be the row's
        /// PRIVERIOEntity. The first mapping line whose Key equals the entity's ErrorMessage.Field
        /// gives the column name. For example, Field "Zip" matching a line with Display "Postal
        /// Code" moves editing to that row's "Postal Code" column.
        /// </summary>
        public void SelectCell(object sender, RoutedEventArgs e)
        {
            RadButton editButton = (RadButton)sender;

            UPSStoreViewModel dataContext = (UPSStoreViewModel)this.DataContext;

            // Walks up the visual tree from the button to its row; row.DataContext is the item
            // used to build the target cell.
            Telerik.Windows.Controls.GridView.GridViewRow row = editButton.ParentOfType<Telerik.Windows.Controls.GridView.GridViewRow>();

            PRIVERIOEntity col = (PRIVERIOEntity)editButton.CommandParameter;

            string suggestionValue = null;

            if (dataContext.MappingConfig != null && col.ErrorMessage != null)
            {
                foreach (var mappingLine in dataContext.MappingConfig.Lines)
                {
                    if (col.ErrorMessage.Field == mappingLine.Key)
                    {
                        suggestionValue = mappingLine.Display;
                        break;
                    }
                }
            }

            if (suggestionValue != null)
            {
                // Columns are looked up by UniqueName, which CreateColumn set to the mapping
                // line's Display, so this finds the column built for that line.
                this.gridErrorView.CurrentCellInfo = new Telerik.Windows.Controls.GridViewCellInfo(row.DataContext, this.gridErrorView.Columns[suggestionValue]);
                this.gridErrorView.Focus();

                // Commits an edit that is still open in another cell before BeginEdit opens the
                // new one, so the value typed there is kept.
                if (this.gridErrorView.CurrentCell != null && this.gridErrorView.CurrentCell.IsInEditMode)
                {
                    this.gridErrorView.CommitEdit();
                }

                this.gridErrorView.BeginEdit();
            }
            else
            {
                // Reached when there is no mapping config, the entity has no error message, or no
                // line's Key matches the error field.
                MessageBox.Show(Dalteren.transactions.UI.WinUI.Properties.Resources.NoSuggestion);
            }
        }

        /// <summary>
        /// Sets Selected on every entity to match the checkbox. An indeterminate (null) IsChecked
        /// is not equal to true, so it clears all rows just as unchecked does.
        /// </summary>
        public void SelectRows(CheckBox checkBox, ObservableCollection<PRIVERIOEntity> data, RadGridView grid)
        {
            if (true == checkBox.IsChecked)
            {
                foreach (var row in data)
                {
                    row.Selected = true;
                }
            }
            else
            {
                foreach (var row in data)
                {
                    row.Selected = false;
                }
            }
            // Rebinding makes the grid redisplay the flags that were changed directly on the
            // entities.
            grid.Rebind();
        }

        /// <summary>
        /// Header checkbox handler for the error grid; it applies to the whole ErrorFileData
        /// collection.
        /// </summary>
        public void SelectErrorRows(object sender, RoutedEventArgs e)
        {
            UPSStoreViewModel data = (UPSStoreViewModel)this.DataContext;
            CheckBox checkBox = (CheckBox)sender;
            this.SelectRows(checkBox, data.ErrorFileData, this.gridErrorView);
        }


        public System.Windows.Input.ICommand DownloadErrorReports { get; private set; }

        public System.Windows.Input.ICommand DownloadSuccessReports { get; private set; }

        public System.Windows.Input.ICommand ShowMapping { get; private set; }

        /// <summary>
        /// Set to the main grid in Load, and switched to the error grid by LoadTabs once either
        /// result set has rows.
        /// </summary>
        public RadGridView DataGrid { get; private set; }

        public void LoadErrorColumns()
        {
            UPSStoreViewModel viewModel = (UPSStoreViewModel)this.DataContext;
            // Runs before the null check, so the first column is named even when no mapping is
            // loaded.
            this.gridErrorView.Columns[0].Name = "checkBoxCol";

            MappingConfig mappingConfig = viewModel.MappingConfig;
            if (mappingConfig == null)
            {
                return;
            }

            bool isMultiLineRow = mappingConfig.Type == MappingType.MULTI_LINE_MULTI_COLUMN;

            // Keeps the three fixed columns (indices 0 to 2) and removes from the end so the
            // remaining indices stay valid. With 7 columns, this removes 6, 5, 4 and 3.
            for (int columnCount = this.gridErrorView.Columns.Count - 1; columnCount > 2; columnCount--)
            {
                this.gridErrorView.Columns.RemoveAt(columnCount);
            }

            foreach (MappingLine line in mappingConfig.Lines)
            {
                if (line.Selected)
                {
                    bool contains = false;
                    foreach (Telerik.Windows.Controls.GridViewColumn column in this.gridErrorView.Columns)
                    {
                        if (column.UniqueName == line.Display)
                        {
                            contains = true;
                            break;
                        }
                    }

                    // In multi-line configs, lines in any group other than "Header" never get
                    // their own column; lines with no group still do.
                    if(isMultiLineRow && String.IsNullOrEmpty(line.LineGroup) == false && line.LineGroup != "Header")
                    {
                        contains = true;
                    }

                    // Strips every parenthesised number from Display, so "Name(2)" becomes "Name".
                    // This changes the shared MappingLine. When called from LoadTabs,
                    // LoadSuccessColumns has already stripped these names, so the duplicate check
                    // above compares stripped names.
                    if (isMultiLineRow && String.IsNullOrEmpty(line.LineGroup) == false && line.LineGroup == "Header")
                    {
                        line.Display = System.Text.RegularExpressions.Regex.Replace(line.Display, @"(\(\d+\))", String.Empty);
                    }


                    if (contains == false)
                    {
                        GridViewDataColumn gridViewDataColumn = CreateColumn(this.gridErrorView, line, false);

                        this.gridErrorView.Columns.Add(gridViewDataColumn);
                    }
                }
            }

            this.gridErrorView.Rebind();
            this.gridErrorView.Width = this.ActualWidth;
            // Scrolling to the first item and column returns the view to the top-left after the
            // columns change; the guard skips this when the grid has no rows.
            if (this.gridErrorView.Items != null && this.gridErrorView.Items.Count > 0 && this.gridErrorView.Columns != null)
            {
                this.gridErrorView.ScrollIntoViewAsync(this.gridErrorView.Items[0], this.gridErrorView.Columns[0],
                    (f) => { });
            }
        }

        /// <summary>
        /// Mirrors LoadErrorColumns for the read-only success grid, keeping only its first two
        /// columns (indices 0 and 1).
        /// </summary>
        public void LoadSuccessColumns()
        {
            UPSStoreViewModel viewModel = (UPSStoreViewModel)this.DataContext;

            MappingConfig mappingConfig = viewModel.MappingConfig;

            if (mappingConfig == null)
            {
                return;
            }

            bool isMultiLineRow = mappingConfig.Type == MappingType.MULTI_LINE_MULTI_COLUMN;

            for (int columnCount = this.gridSuccessView.Columns.Count - 1; columnCount > 1; columnCount--)
            {
                this.gridSuccessView.Columns.RemoveAt(columnCount);
            }

            foreach (MappingLine line in mappingConfig.Lines)
            {
                if (line.Selected)
                {
                    // Stripping here happens before the duplicate check. Header lines such as
                    // "Name(1)" and "Name(2)" therefore both become "Name" and share a single
                    // column.
                    if (isMultiLineRow && String.IsNullOrEmpty(line.LineGroup) == false && line.LineGroup == "Header")
                    {
                        line.Display = System.Text.RegularExpressions.Regex.Replace(line.Display, @"(\(\d+\))", String.Empty);
                    }

                    bool contains = false;
                    foreach (Telerik.Windows.Controls.GridViewColumn column in this.gridSuccessView.Columns)
                    {
                        if (column.UniqueName == line.Display)
                        {
                            contains = true;
                            break;
                        }
                    }

                    if (isMultiLineRow && String.IsNullOrEmpty(line.LineGroup) == false && line.LineGroup != "Header")
                    {
                        contains = true;
                    }


                    if (contains == false)
                    {
                        GridViewDataColumn gridViewDataColumn = CreateColumn(this.gridSuccessView, line, true);
                        this.gridSuccessView.Columns.Add(gridViewDataColumn);
                    }
                }
            }

            this.gridSuccessView.Rebind();
            this.gridSuccessView.Width = this.ActualWidth; ;
        }
        
        /// <summary>
        /// Can be raised from any thread. Dispatcher.Invoke runs the body synchronously on the UI
        /// thread, and the catch logs failures instead of passing them back to the view model that
        /// raised the notification.
        /// </summary>
        private void LoadTabs()
        {
            this.Dispatcher.Invoke(
               new Action(
                   delegate
                   {
                       try
                       {
                            UPSStoreViewModel dataContext = (UPSStoreViewModel)this.DataContext;

                            // Success columns are built before error columns; their Display
                            // stripping changes the shared mapping lines that LoadErrorColumns
                            // then reads.
                            this.LoadSuccessColumns();
                            this.LoadErrorColumns();

                            // The error grid becomes DataGrid when either set has rows, even when
                            // only the success set does.
                            if (dataContext.SuccessFileData != null || dataContext.ErrorFileData != null)
                            {
                                if ((dataContext.SuccessFileData != null && dataContext.SuccessFileData.Count > 0) || (dataContext.ErrorFileData != null && dataContext.ErrorFileData.Count > 0))
                                {
                                    this.DataGrid = gridErrorView;
                                }
                            }

                            // Tab priority is file data (0), then errors (1), then successes (2).
                            // For example, with no FileData, 3 error rows and 10 success rows, tab
                            // 1 is shown. If all three are empty, the selected tab stays as it
                            // was.
                            if (dataContext.FileData != null && dataContext.FileData.Count > 0)
                            {
                                Tabs.SelectedIndex = 0;
                                Tabs.TabIndex = 0;
                            }
                            else if (dataContext.ErrorFileData != null && dataContext.ErrorFileData.Count > 0)
                            {
                                Tabs.SelectedIndex = 1;
                                Tabs.TabIndex = 1;
                            }
                            else if (dataContext.SuccessFileData != null && dataContext.SuccessFileData.Count > 0)
                            {
                                Tabs.SelectedIndex = 2;
                                Tabs.TabIndex = 2;
                            }
                       }
                       catch (Exception ex)
                       {
                           LOG.Error("Error Occured when Converting to PRIVERIO", ex);
                       }
                   }
               ));
        }

        /// <summary>
        /// The error grid passes success false and gets a TextBox edit template; the success grid
        /// gets a read-only column with only a display template. The column starts at its header's
        /// width but is never narrower than 120.
        /// </summary>
        public GridViewDataColumn CreateColumn(RadGridView radgridview, MappingLine line, bool success)
        {
            GridViewDataColumn gridViewDataColumn = new GridViewDataColumn();

            gridViewDataColumn.Header = line.Display;

            gridViewDataColumn.Width = GridViewLength.SizeToHeader;

            gridViewDataColumn.MinWidth = 120;

            if (!success)
            {
                DataTemplate dataTemplate = new DataTemplate();
                FrameworkElementFactory textBoxElement = new FrameworkElementFactory(typeof(TextBox));
                // The binding path is the mapping line's Key, so each column reads and writes the
                // entity property of that name.
                Binding binderBin = new Binding(line.Key);
                binderBin.Mode = BindingMode.TwoWay;

                textBoxElement.SetBinding(TextBox.TextProperty, binderBin);
                dataTemplate.VisualTree = textBoxElement;
                // Sealing the template stops any further change to it once it is handed to the
                // column.
                dataTemplate.Seal();
                gridViewDataColumn.CellEditTemplate = dataTemplate;
            }

            DataTemplate dynDataTemplate = new DataTemplate();
            FrameworkElementFactory dynTextBlockElement = new FrameworkElementFactory(typeof(TextBlock));
            Binding dynBinderBin = new Binding(line.Key);
            dynBinderBin.Mode = BindingMode.TwoWay;

            dynTextBlockElement.SetBinding(TextBlock.TextProperty, dynBinderBin);
            dynDataTemplate.VisualTree = dynTextBlockElement;
            dynDataTemplate.Seal();

            gridViewDataColumn.CellTemplate = dynDataTemplate;


            gridViewDataColumn.UniqueName = line.Display;

            // The column's data member uses the same two-way Key binding as its display template.
            gridViewDataColumn.DataMemberBinding = dynBinderBin;

            if (success)
            {
                gridViewDataColumn.IsReadOnly = true;
            }

            return gridViewDataColumn;
        }

        private void DownloadErrorReportButton_Click(object sender)
        {
            UPSStoreViewModel dataContext = (UPSStoreViewModel)this.DataContext;
            // Exports the error grid's contents as CSV through GridHelper with the view model.
            GridHelper.Download(dataContext, this.gridErrorView, null, FileFormat.CSV);
        }

        private void DownloadSuccessReportButton_Click(object sender)
        {
            UPSStoreViewModel dataContext = (UPSStoreViewModel)this.DataContext;
            // Exports the success grid's contents as CSV in the same way.
            GridHelper.Download(dataContext, this.gridSuccessView, null, FileFormat.CSV);
        }

        private void ShowMappingButton_Click(object sender)
        {
            UPSStoreViewModel dataContext = (UPSStoreViewModel)this.DataContext;
            // Opens the mapping editor over the same view model instance, titled with the Mapping
            // resource string.
            UIManager.ShowUserControl(new MappingControl(), dataContext, Dalteren.transactions.UI.WinUI.Properties.Resources.Mapping);
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(
               new Action(
                   delegate
                   {
                        UPSStoreViewModel dataContext = (UPSStoreViewModel)this.DataContext;
                        // Passes the clicked element itself to the view model as the sender of the
                        // show-transaction request.
                        dataContext.OnShowTransaction(sender);
                   }
               ));
        }

        private void OnSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            RadGridView gridView = sender as RadGridView;
            // Ignores senders that are not grids and selections that were cleared.
            if (gridView != null && gridView.SelectedItem != null)
            {
                gridView.ScrollIntoView(gridView.SelectedItem);
            }
        }
    }
}
