using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.Ioc;
namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for ExportPage.xaml
    /// </summary>
    public partial class ExportPage : UserControl
    {
        /// <summary>
        /// Gets or sets if the page if fully loaded
        /// </summary>
        private bool LoadedPage = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPage"/> class.
        /// </summary>
        public ExportPage()
        {
            // Builds the controls named in ExportPage.xaml, so FiltersControl, exportGridView and
            // QuickBooksLinkColumn are only usable after this call.
            InitializeComponent();

            // For the first 3000 ms LoadedPage stays false, so combo box selection changes raised
            // while the page sets itself up do not reach OnNotifyUserCommand.
            UIManager.RunTaskInUIBackground(3000, () =>
            {
                this.LoadedPage = true;
            });

            // The search button lives on the filters tab; OnClickedSearch reloads the grid and
            // then moves the user to the results tab.
            this.FiltersControl.OnClickedBtnSearch_Clicked += OnClickedSearch;
        }

        /// <summary>
        /// The parameter DownloadCommand reads: a list whose first item is the grid to download.
        /// </summary>
        public List<object> DownloadControls => new List<object> { exportGridView };

        /// <summary>
        /// Called when the search button of the filters is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnClickedSearch(object sender, RoutedEventArgs e)
        {
            this.OnSearchButtonClick(sender, e);

            // Index 0 is the tab holding exportGridView, so the user sees the results being loaded
            // instead of staying on the filters tab.
            this.exportTabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Load the Data Columns
        /// </summary>
        private void LoadDataColumns()
        {
            // The cast needs DataContext to be an ExportViewModel; any other type throws
            // InvalidCastException, and a null context fails on the next line.
            CommonDeleteExportViewModel model = (ExportViewModel)this.DataContext;

            // Clear the PRIVERIO Entities
            model.ClearPRIVERIOEntitites();

            // Set the Model to Busy
            model.ShowBusy = true;

            // Update the image for the progress
            model.UpdateProcessDetailsExport(0);

            // Check if we have a user mapping
            if (model.UserMapping != null)
            {
                // The two actions are handed over in order so that the grid columns are created
                // before PopulateExportGridView fills rows into them. Without a user mapping
                // nothing is loaded and ShowBusy is reset below.
                AsyncManager.Series(
                    // Populate Options
                    new List<Action>
                    {
                        () =>
                        {
                            // entityType drives both the column layout and whether the QuickBooks
                            // link column is shown.
                            EntityType entityType = model.EntityName.ConvertToEntity();

                            // Populate the columns of the Review grid.
                            GridHelper.PopulateColumns(entityType, this.exportGridView, model.UserMapping.Lines, MappingDisplayMode.Export, 2 /* By default, make only the first column 'SourceField' editable.*/);

                            // Sets the QuickBooks link.
                            Application.Current.Dispatcher.Invoke(new Action(
                                () => this.QuickBooksLinkColumn.IsVisible = 
                                    EntityMetaData.GetEntityType(entityType) == EntityType.Account.ToString()));
                        },
                        // Populate mapped rows
                        () => 
                        {
                            // The completion callback is empty, so this method leaves ShowBusy
                            // to the view model; a failure clears it in the error handler below.
                            model.PopulateExportGridView(() =>
                                {
                                });
                        }                        
                    },
                    (exp) =>
                    {
                        if (exp != null)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                model.ShowBusy = false;
                                MessageBox.Show(exp.Message);
                            }));
                        }
                    });
            }
            else
            {
                model.ShowBusy = false;
            }
        }

        /// <summary>
        /// Called when [search button click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnSearchButtonClick(object sender, RoutedEventArgs e)
        {
            // Every search rebuilds the columns and clears the existing entities before reloading.
            this.LoadDataColumns();
        }

        /// <summary>
        /// Called when [template combo box selected].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnTemplateComboBoxSelected(object sender, RoutedEventArgs e)
        {
            // Selecting a template from another source system clears the loaded entities. The same
            // source system only rebuilds the columns over the rows already loaded, and only when
            // there are rows.
            CommonDeleteExportViewModel model = (ExportViewModel)this.DataContext;

            if (model != null)
            {
                if (model.UserMapping != null)
                {
                    if (model.PreviousSourceSystem != model.UserMapping.SourceSystem)
                    {
                        model.ClearPRIVERIOEntitites();
                    }
                    else if (model?.PRIVERIOEntities?.Count > 0)
                    {
                        EntityType entityType = model.EntityName.ConvertToEntity();

                        // Populate the columns of the Review grid.
                        GridHelper.PopulateColumns(entityType, this.exportGridView, model.UserMapping.Lines, MappingDisplayMode.Export, 2 /* By default, make only the first column 'SourceField' editable.*/);

                        // Sets the QuickBooks link.
                        Application.Current.Dispatcher.Invoke(new Action(
                            () => this.QuickBooksLinkColumn.IsVisible =
                                EntityMetaData.GetEntityType(entityType) == EntityType.Account.ToString()));
                    }

                    // Records this source system so that the next template change is compared with
                    // it.
                    model.PreviousSourceSystem = model.UserMapping.SourceSystem;
                }
            }
        }

        /// <summary>
        /// Called when [rad combo box selected changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnRadComboBoxSelectedChanged(object sender, RoutedEventArgs e)
        {
            // Ignores selection changes raised during the first 3000 ms after construction; see
            // the constructor.
            if (this.LoadedPage)
            {
                ExportViewModel model = (ExportViewModel)this.DataContext;

                if (model != null)
                {
                    model.OnNotifyUserCommand();
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the BusyButton_Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            var model = (ExportViewModel)this.DataContext;

            model.ActionCancelled();
        }

        private void OnDateKeyDown(object sender, KeyEventArgs e)
        {
            // Marking every key as handled stops typing in the date picker, so a date can only be
            // chosen from the drop-down.
            e.Handled = true;
        }

        /// <summary>
        /// Picking a date by hand replaces any preset duration, so SelectedDuration becomes "Range",
        /// whose picked dates a saved schedule runs with (ScheduleExecutor).
        /// </summary>
        private void RadDatePicker_DropDownClosed(object sender, System.Windows.RoutedEventArgs e)
        {
            ((ExportViewModel)this.DataContext).SelectedDuration = "Range";
        }
    }
}
