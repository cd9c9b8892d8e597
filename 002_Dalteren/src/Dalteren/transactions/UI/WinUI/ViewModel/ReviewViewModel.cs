/*
 * Shows a modal review prompt whose buttons bind to the commands created in the constructor. One
 * command opens a web address from resources, one only closes the window, and one writes a setting
 * before closing.
 */
namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    #region Using

    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using Dalteren.Common;
    using Dalteren.transactions.UI.WinUI.Controls;
    using Dalteren.transactions.UI.WinUI.Properties;
    using Telerik.Windows.Controls;

    #endregion

    #region Review View Model
    /// <summary>
    /// ReviewViewModel
    /// </summary>
    public partial class ReviewViewModel : DialogViewModelBase
    {
        private RadWindow dialog;
        private ICommand m_neverShowAgainCommand;
        private ICommand m_remainMeLaterCommand;
        private ICommand m_getDiscountCommand;
        private ICommand m_openIntuitCommand;

        public ReviewViewModel()
        {
            // The window is created once and reused. Each ShowDialog call gives it a new
            // ReviewControl and sets its owner again.
            dialog = new RadWindow { ResizeMode = ResizeMode.NoResize };
            NeverShowAgainCommand = new RelayCommand(OnNeverShowAgainCommand);
            RemainMeLaterCommand = new RelayCommand(OnRemainMeLaterCommand);
            GetDiscountCommand = new RelayCommand(OnGetDiscountCommand);
            OpenIntuitCommand = new RelayCommand(OnOpenIntuitCommand);
        }

        public ICommand NeverShowAgainCommand
        {
            get { return m_neverShowAgainCommand; }
            set { m_neverShowAgainCommand = value; }
        }

        public ICommand RemainMeLaterCommand
        {
            get { return m_remainMeLaterCommand; }
            set { m_remainMeLaterCommand = value; }
        }

        public ICommand GetDiscountCommand
        {
            get { return m_getDiscountCommand; }
            set { m_getDiscountCommand = value; }
        }

        public ICommand OpenIntuitCommand
        {
            get { return m_openIntuitCommand; }
            set { m_openIntuitCommand = value; }
        }

        public override void ShowDialog()
        {
            dialog.Header = Resources.Review;
            var control = new ReviewControl();
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            control.DataContext = this;
            dialog.Content = control;
            dialog.ShowDialog();
        }

        private void OnOpenIntuitCommand()
        {
            // Starts a process for the resource URL, and the review window stays open afterwards.
            Process.Start(new ProcessStartInfo(Resources.IntuitURL));
        }

        private void OnRemainMeLaterCommand()
        {
            // Closes without storing anything, so nothing here keeps the prompt from being shown
            // again.
            dialog.Close();
        }

        private void OnNeverShowAgainCommand()
        {
            // Unlike the close-only handler, this stores a value in the settings service before
            // closing the window.
            ServiceFactory.SettingsService.SetProperty("", "");
            dialog.Close();
        }
    } 
    #endregion
}
