using CommonServiceLocator;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: shows MainViewModel's selected page.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The splash screen was the application's first window; the view models reach this one through MainWindow.
            Application.Current.MainWindow = this;
            DataContext = ServiceLocator.Current.GetInstance<MainViewModel>();
        }
    }
}
