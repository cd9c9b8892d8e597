/*
 * Code-behind for the registration control; the cancel click from its busy button is passed to the
 * RegistrationModel held in DataContext.
 */
using GalaSoft.MvvmLight.Ioc;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for RegistrationWindow.xaml
    /// </summary>
    public partial class RegistrationWindow : UserControl
    {
        public RegistrationWindow()
        {
            this.InitializeComponent();
        }

        private void BusyButton_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Any other DataContext type makes this cast throw, and a null one fails on the next
            // call.
            RegistrationModel viewModel = (RegistrationModel)DataContext;
            viewModel.ActionCancelled();
        }
    }
}
