/*
 * Code-behind for a delete screen that searches entities, shows them in export, error and success
 * grids, and hands grid rows to the DeleteViewModel for deletion. A search, started from the
 * filter control or by reference numbers, goes through LoadDataColumns, which clears the previous
 * job and, when a user mapping exists, passes column setup and the view model's populate method as
 * two steps to AsyncManager.Series. The view model can also rebuild columns by raising
 * PopulateColumnEvent, which Load subscribes to and UnloadedEvents removes, so those two handlers
 * work as a pair. Every handler casts DataContext to DeleteViewModel, so it must be set before
 * they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.Common;
using Telerik.Windows.Controls.GridView;
using System.Threading;
using static Dalteren.transactions.UI.WinUI.Helpers.Constants;
using Dalteren.transactions.UI.WinUI.Helpers;
namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for DeletePage.xaml
    /// </summary>
    public partial class DeletePage : UserControl
    {
        public DeletePage()
        {
            InitializeComponent();
            // The filter control's search runs the normal search first and then switches the tab
            // control to index 1.
            this.FiltersControl.OnClickedBtnSearch_Clicked += (sender, e) =>
            {
                this.OnSearchButtonClick(sender, e);
                this.deleteTabControl.SelectedIndex = 1;
            };
        }

        /// <summary>
        /// The parameter DownloadCommand reads: a list whose first item is the grid to download.
        /// </summary>
        public List<object> DownloadControls => new List<object> { exportGridView };

        /// <summary>
        /// Each call adds another subscription, so a page loaded twice without UnloadedEvents in
        /// between would rebuild its columns twice per event.
        /// </summary>
        public void Load(object sender, RoutedEventArgs e)
        {
            DeleteViewModel model = (DeleteViewModel)this.DataContext!;
            model.PopulateColumnEvent += this.PopulateColumns;
        }

        public void UnloadedEvents(object sender, RoutedEventArgs e)
        {
            DeleteViewModel? model = (DeleteViewModel)this.DataContext!;
            if (model is not null)
            {
                model.PopulateColumnEvent -= this.PopulateColumns;
            }
        }

        /// <summary>
        /// A null mapping leaves all three grids with their current columns; otherwise the same
        /// mapping lines drive each grid, with the error grid given 3 as the last argument and the
        /// other two given 2.
        /// </summary>
        private void PopulateColumns(MappingConfig mappingConfig, EntityType entityType)
        {
            if (mappingConfig != null)
            {
                GridHelper.PopulateColumns(entityType, this.exportGridView, mappingConfig!.Lines!, MappingDisplayMode.Export, 2);
                GridHelper.PopulateColumns(entityType, this.gridErrorView, mappingConfig!.Lines!, MappingDisplayMode.Export, 3);
                GridHelper.PopulateColumns(entityType, this.gridSuccessView, mappingConfig!.Lines!, MappingDisplayMode.Export, 2);
            }
        }

        /// <summary>
        /// The argument is one of the view model's populate methods; it receives the error and
        /// success grid column setup as an Action instead of that setup being run here directly.
        /// </summary>
        private void LoadDataColumns(Action<Action> populateExportGridViewAction)
        {
            // Previous job state, entities and export progress are reset before the mapping check,
            // so a search without a user mapping still clears the screen.
            DeleteViewModel? model = (DeleteViewModel)this.DataContext!;
            model!.ClearPreviousJob();
            model!.ClearPRIVERIOEntitites();
            model!.UpdateProcessDetailsExport(0);
            if (model is not null && model!.UserMapping is not null)
            {
                model!.ShowBusy = true;
                model!.DataTabVisibility = Visibility.Visible;
                model!.ErrorTabVisibility = Visibility.Collapsed;
                model!.SuccessTabVisibility = Visibility.Collapsed;

                // Order matters: the export grid columns are set up in the first action, before
                // the view model's populate method runs in the second.
                var actions = new List<Action>();

                EntityType entityType = ConvertToEntity(model!.EntityName);

                actions.Add(() =>
                {
                    Thread.Sleep(2000);
                    GridHelper.PopulateColumns(entityType, this.exportGridView, model!.UserMapping!.Lines!, MappingDisplayMode.Export, 2);
                });

                actions.Add(() => populateExportGridViewAction(() =>
                {
                    GridHelper.PopulateColumns(entityType, this.gridErrorView, model!.UserMapping!.Lines!, MappingDisplayMode.Export, 3);
                    GridHelper.PopulateColumns(entityType, this.gridSuccessView, model!.UserMapping!.Lines!, MappingDisplayMode.Export, 2);
                }));

                // A failure in either step clears the busy state and is shown to the user.
                Dalteren.Common.AsyncManager.Series(actions, (exp) =>
                {
                    if (exp is not null)
                    {
                        // Marshals onto the page's dispatcher because the busy flag and the
                        // message box are UI work.
                        this.Dispatcher.Invoke(() =>
                        {
                            model!.ShowBusy = false;
                            MessageBox.Show(exp.Message);
                        });
                    }
                });

                // Selects the first export tab once the steps have been handed to Series.
                model!.ExportTabIndex = 0;
            }
        }

        private void OnSearchButtonClick(object sender, RoutedEventArgs e)
        {
            var model = (DeleteViewModel)this.DataContext!;
            this.LoadDataColumns(model!.PopulateExportGridView);
        }

        /// <summary>
        /// Whitespace-only or empty reference numbers make this a no-op, so unlike a filter search
        /// the previous job is not cleared.
        /// </summary>
        private void OnIdSearchButtonClick(object sender, RoutedEventArgs e)
        {
            var model = (DeleteViewModel)this.DataContext!;
            if (!string.IsNullOrWhiteSpace(model!.ReferenceNos))
            {
                model!.SetIdSearchControlsVisibility(false);
                this.LoadDataColumns(model!.PopulateExportGridViewForRefNoSearch);
            }
        }

        /// <summary>
        /// Sets every entity's Selected flag to match the box; a null (indeterminate) IsChecked
        /// counts as unchecked and clears them all. Rebind makes the grid show the changed flags.
        /// </summary>
        public void SelectRows(CheckBox checkBox, ObservableCollection<PRIVERIOEntity> data, RadGridView grid)
        {
            if (checkBox.IsChecked == true)
            {
                foreach (var entity in data)
                {
                    entity.Selected = true;
                }
            }
            else
            {
                foreach (var entity in data)
                {
                    entity.Selected = false;
                }
            }

            grid.Rebind();
        }

        /// <summary>
        /// Select-all handler for the main data grid, applied to the view model's PRIVERIOEntities.
        /// </summary>
        public void SelectDataRows(object sender, RoutedEventArgs e)
        {
            DeleteViewModel model = (DeleteViewModel)this.DataContext!;
            CheckBox checkBox = (CheckBox)sender;
            this.SelectRows(checkBox, model.PRIVERIOEntities!, this.exportGridView);
        }

        /// <summary>
        /// Select-all handler for the error grid, applied to the view model's ErrorFileData.
        /// </summary>
        public void SelectErrorRows(object sender, RoutedEventArgs e)
        {
            DeleteViewModel model = (DeleteViewModel)this.DataContext!;
            CheckBox checkBox = (CheckBox)sender;
            this.SelectRows(checkBox, model.ErrorFileData!, this.gridErrorView);
        }

        /// <summary>
        /// Passes every item in the grid's Items collection, without filtering on Selected here;
        /// the view model receives the full list.
        /// </summary>
        private void ProcessDelete(object sender, RoutedEventArgs e)
        {
            DeleteViewModel model = (DeleteViewModel)this.DataContext!;
            var selctedcdmEntities = this.exportGridView.Items.Cast<PRIVERIOEntity>().ToList();
            model.OnDeleteCommand(selctedcdmEntities);
        }

        /// <summary>
        /// Same as ProcessDelete but takes its rows from the error grid.
        /// </summary>
        private void ProcessErrorDelete(object sender, RoutedEventArgs e)
        {
            DeleteViewModel model = (DeleteViewModel)this.DataContext!;
            var selctedcdmEntities = this.gridErrorView.Items.Cast<PRIVERIOEntity>().ToList();
            model.OnDeleteCommand(selctedcdmEntities);
        }

        private void BusyButton_Cancel_Click(Object sender, RoutedEventArgs e)
        {
            DeleteViewModel model = (DeleteViewModel)this.DataContext!;
            model.ActionCancelled();
        }

        /// <summary>
        /// Marks every key as handled so keyboard input never reaches the date control.
        /// </summary>
        private void OnDateKeyDown(Object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
