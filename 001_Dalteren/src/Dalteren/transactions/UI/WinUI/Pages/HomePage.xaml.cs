using CommonServiceLocator;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using Telerik.Charting;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage : UserControl
	{
		#region Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="HomePage"/> class.
		/// </summary>
		public HomePage()
		{
			// Builds the layout groups, feature list and history chart declared in HomePage.xaml.
			this.InitializeComponent();
		}

    #endregion

    #region Events

    /// <summary>
    /// Handles the Click event of the FeatureButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void FeatureButton_Click(object sender, RoutedEventArgs e)
		{
			// Every feature button is bound to a Models.Feature through its DataContext; the casts
			// throw if the item template binds anything else.
			var featureButton = (RadButton)sender;
			((HomePageViewModel)this.DataContext).SelectedFeature = ((Models.Feature)featureButton.DataContext);
		}

    /// <summary>
    /// Handles the RequestNavigate event of the Hyperlink control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="RequestNavigateEventArgs"/> instance containing the event data.</param>
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      // Opens the link with the shell's default handler. Setting Handled stops any further
      // navigation of the hyperlink inside the page.
      Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
      e.Handled = true;
    }

    #endregion

    #region Event Handlers

    private void OnChartMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only clicks that land on a bar marker do anything; clicks on the axes or the
            // background are ignored.
            var entry = e.Source as Marker;
            if (entry != null)
            {
                var dp = entry.DataContext as CategoricalDataPoint;
                // Only data points whose DataItem is a ChartBarValue carry a date, so other points
                // are skipped.
                if (dp != null && dp.DataItem is ChartBarValue)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // Opens the history view filtered to the clicked bar's date. The main view
                        // model is resolved through the service locator, so it must be registered
                        // there.
                        ServiceLocator.Current.GetInstance<MainViewModel>()
                            .ShowFilteredHistory((dp.DataItem as ChartBarValue).Date);
                    }));
                }
            }
        }

    #endregion
  }
}
