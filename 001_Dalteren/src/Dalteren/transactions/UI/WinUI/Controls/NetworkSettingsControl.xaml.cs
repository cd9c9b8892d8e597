/*
 * Code-behind for the network settings control; the cancel click from its busy button is passed to
 * the view model held in DataContext.
 */
using GalaSoft.MvvmLight.Ioc;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for NetworkSettingsControl.xaml
    /// </summary>
    public partial class NetworkSettingsControl : UserControl
    {
        public NetworkSettingsControl()
        {
            this.InitializeComponent();
        }

        private void BusyButton_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The cast throws unless DataContext holds a NetworkSettingsViewModel.
            NetworkSettingsViewModel viewModel = (NetworkSettingsViewModel)DataContext;
            viewModel.ActionCancelled();
        }
    }
}
