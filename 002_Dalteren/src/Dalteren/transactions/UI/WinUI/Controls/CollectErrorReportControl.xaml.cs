using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class CollectErrorReportControl
    {
        #region Constructors

        public CollectErrorReportControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Enforces single selection: every row's checkbox and IsSelected flag is cleared, then
        /// only the selected item is checked. Assumes ItemsSource is a List of History; rows that
        /// are not realised skip the checkbox update, and an empty selection checks nothing.
        /// </summary>
        private void OnIssueGridViewSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            (issueGridView.ItemsSource as List<PRIVERIO.History>).ForEach(u => 
            {
                var row = (GridViewRowItem)issueGridView.GetRowForItem(u);
                if (row != null)
                    (row.Cells[0].Content as GridViewCheckBox).IsChecked = false;
                u.IsSelected = false;
            });

            if (issueGridView.SelectedItem == null)
                return;

            (((ContentControl)((GridViewRowItem)issueGridView.GetRowForItem(issueGridView.SelectedItem)).Cells[0]).Content as GridViewCheckBox).IsChecked = true;
            (issueGridView.SelectedItem as PRIVERIO.History).IsSelected = true;
        }

        /// <summary>
        /// Passes cancellation to the view model, which must be a SendErrorReportViewModel.
        /// </summary>
        private void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            ((SendErrorReportViewModel)DataContext).ActionCancelled();
        }

        #endregion
    }
}
