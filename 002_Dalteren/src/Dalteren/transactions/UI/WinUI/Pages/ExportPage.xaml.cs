/*
 * Code-behind for the export page, which loads mapped columns and export rows into a grid. A
 * search from the filters control calls LoadDataColumns and then switches the tab control to its
 * first tab. LoadDataColumns runs two steps in order: it builds the grid columns from the user
 * mapping, then fills the rows. A template change rebuilds the columns when entities are already
 * loaded. It clears them when the mapping's source system differs from the last one seen. Combo
 * box changes reach the view model only once LoadedPage is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.ViewModel;
using PRIVERIO = Dalteren.PRIVERIO;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for ExportPage.xaml
    /// </summary>
    public partial class ExportPage
    {
        bool LoadedPage;

        public ExportPage()
        {
            InitializeComponent();

            // LoadedPage turns true only when this delayed task runs, so
            // OnRadComboBoxSelectedChanged ignores selections raised before then.
            UIManager.RunTaskInUIBackground(3000, () => LoadedPage = true);
            FiltersControl.OnClickedBtnSearch_Clicked += (sender, e) => { OnSearchButtonClick(sender, e); exportTabControl.SelectedIndex = 0; };
        }

        /// <summary>
        /// Loads the data columns.
        /// </summary>
        void LoadDataColumns()
        {
            var model = (ExportViewModel)DataContext;
            // Old entities are cleared and progress is reset to 0 before any loading starts, so a
            // new search never shows stale rows.
            model.ClearPRIVERIOEntitites();
            model.ShowBusy = true;
            model.UpdateProcessDetailsExport(0);
            // Without a mapping there are no columns to build, so the busy indicator is turned
            // straight back off.
            if (model.UserMapping != null)
            {
                // AsyncManager.Series runs these steps in list order, so the columns exist before
                // PopulateExportGridView fills the rows.
                var exports = new List<Action>()
                {
                    () =>
                    {
                        // load grid with mapped columns for export
                        var entityType = Constants.ConvertToEntity(model.EntityName);
                        GridHelper.PopulateColumns(entityType, exportGridView, model.UserMapping.Lines, MappingDisplayMode.Export);

                        // Dispatcher.Invoke runs the visibility change on the UI thread. The
                        // QuickBooks link column shows only for the Invoice entity type.
                        Application.Current.Dispatcher.Invoke(new Action(() => QuickBooksLinkColumn.IsVisible = PRIVERIO.EntityMetaData.GetEntityType(entityType) == PRIVERIO.EntityType.Invoice));
                    },
                    () => model.PopulateExportGridView(() => { })
                };

                AsyncManager.Series(
                    exports,
                    exp => { }
                );
            }
            else
                model.ShowBusy = false;
        }

        void OnSearchButtonClick(object sender, RoutedEventArgs e)
        {
            LoadDataColumns();
        }

        void OnTemplateComboBoxSelected(object sender, RoutedEventArgs e)
        {
            var model = (ExportViewModel)this.DataContext;

            if (model != null && model.UserMapping != null)
            {
                if (model.PreviousSourceSystem != model.UserMapping.SourceSystem) //You can have two entites map to same accounting system so only refresh when switching account type
                    model.ClearPRIVERIOEntitites();
                else if (model?.PRIVERIOEntities?.Count > 0)
                {
                    // Load grid based on mapping

                    var entityType = Constants.ConvertToEntity(model.EntityName);

                    GridHelper.PopulateColumns(entityType, exportGridView, model.UserMapping.Lines, MappingDisplayMode.Export);

                    Application.Current.Dispatcher.Invoke(new Action(() => QuickBooksLinkColumn.IsVisible = PRIVERIO.EntityMetaData.GetEntityType(entityType) == PRIVERIO.EntityType.Invoice));
                }
                // Stores the current source system so the next template selection can tell whether
                // it changed.
                model.PreviousSourceSystem = model.UserMapping.SourceSystem;
            }
        }

        void OnRadComboBoxSelectedChanged(object sender, RoutedEventArgs e)
        {
            // Forwards the change only once the page has finished loading.
            if (LoadedPage)
            {
                var model = (ExportViewModel)DataContext;
                model?.OnNotifyUserCommand();
            }
        }

        void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            ((ExportViewModel)DataContext).ActionCancelled();
        }

        void OnDateKeyDown(object sender, KeyEventArgs e)
        {
            // Marking every key as handled discards typed input, so dates can only be chosen from
            // the picker.
            e.Handled = true;
        }

        void RadDatePicker_DropDownClosed(object sender, RoutedEventArgs e)
        {
            ((ExportViewModel)DataContext).SelectedDuration = "SelectedDuration";
        }
    }
}
