using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Linq;
using Dalteren.PRIVERIO;

using ExportService.Filters;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows.Media.Animation;
namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for FiltersControl.xaml
    /// </summary>
    public partial class FiltersControl : UserControl
    {
        /// <summary>
        ///     Raises the <code>SelectionChanged</code> event for a <code>RadGridView</code> control.
        /// </summary>
        /// <param name="sender">The <code>RadGridView</code> control.</param>
        /// <param name="e">Event data.</param>
        private void OnCurrentFiltersGridViewSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            // Selection can be cleared, so a null selection is ignored rather than treated as a
            // filter.
            var helper = currentFiltersGridView.SelectedItem as FilterEntity;
            if (helper == null) return;
            var viewModel = DataContext as FilterViewModel;
            // IsAsync stays false while the saved filter is replayed and is set back to true
            // afterwards, so the view model can tell this programmatic replay from user edits.
            viewModel.IsAsync = false;
            var name = helper.Entity;
            // The filter type is set on both the view model and the list box, so the matching
            // entity grid is shown before rows are selected.
            viewModel.SelectedFilterType = name;
            filterRadListBox.SelectedValue = name;
            // Clearing first keeps rows from an earlier filter from mixing with the restored set.
            filterGridView.SelectedItems.Clear();
            viewModel.SelectFilters(helper);
            // Focus comes before Select, so the grid shows the restored selection as active.
            filterGridView.Focus();
            filterGridView.Select(viewModel.SelectedQBEntities);
            viewModel.IsAsync = true;
            // Reset to null once the replay ends, so a later user pick of the same type still
            // registers as a change.
            viewModel.SelectedFilterType = null;
        }

        public FiltersControl()
        {
            InitializeComponent();
            // Handlers are hooked after InitializeComponent, because the grids exist only once the
            // XAML has loaded.
            filterGridView.SelectionChanged += OnFilterGridViewSelectionChanged;
            currentFiltersGridView.SelectionChanged += OnCurrentFiltersGridViewSelectionChanged;
        }

        /// <summary>
        ///     Raises the <code>SelectionChanged</code> event.
        /// </summary>
        /// <param name="sender"><code>RadGridView</code></param>
        /// <param name="e">Event data.</param>
        private void OnFilterGridViewSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            (DataContext as FilterViewModel).SelectedQBEntities = (from object item in filterGridView.SelectedItems select item as QBEntity).ToList();
        }

        /// <summary>
        ///     Contains values for the <code>RoutedEvents</code> defined by this class.
        /// </summary>
        public static readonly RoutedEvent OnClickedBtnSearch = EventManager.RegisterRoutedEvent(
            "OnClickedBtnSearch", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(FiltersControl));
        /// <summary>
        ///     Occurs when the <code>BtnSearch</code> is clicked.
        /// </summary>
        public event RoutedEventHandler OnClickedBtnSearch_Clicked
        {
            // Direct routing means only handlers attached to this control receive the search
            // click.
            add
            {
                AddHandler(OnClickedBtnSearch, value);
            }

            remove
            {
                RemoveHandler(OnClickedBtnSearch, value);
            }
        }

        /// <summary>
        /// Turns the button click into the control's own routed event, so the hosting view handles
        /// the search.
        /// </summary>
        private void OnSearchButtonClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(OnClickedBtnSearch));
        }


        /// <summary>
        ///     Occurs when a user clicks <code>BusyButton_Cancel</code>.
        /// </summary>
        /// <param name="sender"><code>BusyButton_Cancel</code></param>
        /// <param name="e">Event data.</param>
        private void BusyButton_Cancel_Click(object sender, RoutedEventArgs e)
        {
            ((FilterViewModel)DataContext).ActionCancelled();
        }

    }
}
