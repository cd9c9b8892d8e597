/*
 * Code-behind for an import history grid: it exposes the grid for download, forwards
 * busy-indicator cancellation to the HistoryViewModel in DataContext, and drops one column from
 * exports.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for ImportHistoryControl.xaml
    /// </summary>
    public partial class ImportHistoryControl : UserControl
    {
        public ImportHistoryControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameter DownloadCommand reads: a list whose first item is the grid to download.
        /// </summary>
        public System.Collections.Generic.List<object> DownloadControls => new System.Collections.Generic.List<object> { historyGridView };

        /// <summary>
        /// Cancellation is left to the view model; the page only casts DataContext and calls
        /// ActionCancelled.
        /// </summary>
        private void BusyButton_Cancel_Click(Object sender, RoutedEventArgs e)
        {
            HistoryViewModel model = (HistoryViewModel)this.DataContext!;
            model.ActionCancelled();
        }

        private void OnHistoryGridViewElementExporting(object sender, GridViewElementExportingEventArgs e)
        {
            // The match is on display position, not on the column itself, so if columns are
            // reordered, whichever column sits at index 7 is left out of the export.
            if (e.Context is GridViewDataColumn column && column.DisplayIndex == 7)
            {
                e.Cancel = true;
            }
        }
    }
}
