/*
 * Code-behind for the home page. A feature button click makes that button's bound Feature the view
 * model's selected feature. A hyperlink click starts its URI as a process. A click on a chart bar
 * opens the history filtered to that bar's date through the MainViewModel from the service
 * locator.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;
using CommonServiceLocator;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Charting;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage : System.Windows.Controls.UserControl
    {
        #region Constructor

        public HomePage()
        {
            InitializeComponent();
        }

        #endregion

        #region  Private methods

        private void FeatureButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var button = (RadButton)sender;
            var vm = (HomePageViewModel)DataContext;
            vm.SelectedFeature = (Feature)button.DataContext;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marked handled so the hyperlink's own navigation does not also run.
            e.Handled = true;
        }

        private void OnChartMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cast gives null when the click misses a data point, so clicks on empty chart
            // areas do nothing.
            var dp = Chart.GetHitTestResult(e.GetPosition(Chart)).PointHit as CategoricalDataPoint;
            if (dp != null)
            {
                ServiceLocator.Current.GetInstance<MainViewModel>().ShowFilteredHistory((dp.DataItem as ChartBarValue).Date);
            }
        }
        #endregion
    }
}
