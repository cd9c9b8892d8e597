using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for CollectErrorReportControl.xaml
    /// </summary>
    public partial class CollectErrorReportControl : UserControl
    {
        /// <summary>
        /// There is no code-behind logic here: the single-row check state is kept by the issue
        /// grid's selection handler, and cancel is forwarded to SendErrorReportViewModel.
        /// </summary>
        public CollectErrorReportControl()
        {
            // Must run before any handler touches issueGridView, since the grid is created by the
            // XAML load.
            InitializeComponent();
        }

        /// <summary>
        ///     Raises the <code>SelectionChanged</code> event.
        /// </summary>
        /// <param name="sender"><code>IssueGridView</code></param>
        /// <param name="e">Event parameters</param>
        private void OnIssueGridViewSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            (issueGridView.ItemsSource as List<History>).ForEach(
                history =>
                {
                    var row = issueGridView.GetRowForItem(history) as GridViewRowItem;
                    if (row != null)
                        (row.Cells[0].Content as GridViewCheckBox).IsChecked = false;
                    //set IsSelected to false for other rows, since it has prop change notification hence the UI is updated.
                    history.IsSelected = false;
                }
                );
            if (issueGridView.SelectedItem == null)
                return;
            var selectedRow = issueGridView.GetRowForItem(issueGridView.SelectedItem) as GridViewRowItem;
            if (selectedRow != null)
                (selectedRow.Cells[0].Content as GridViewCheckBox).IsChecked = true;
            (issueGridView.SelectedItem as History).IsSelected = true;
        }

        /// <summary>
        ///     Raises the <code>Click</code> event.
        /// </summary>
        /// <param name="sender"><code>Button</code> Cancel</param>
        /// <param name="e">Event parameters</param>
        private void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            ((SendErrorReportViewModel)DataContext).ActionCancelled();
        }
    }
}
