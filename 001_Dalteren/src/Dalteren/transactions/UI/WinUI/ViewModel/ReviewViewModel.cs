/*
 * Shows a fixed-size modal Telerik window holding a ReviewControl whose DataContext is this view
 * model, so the control's bindings reach the commands created in the constructor. One window
 * instance, made in the constructor, is shared by ShowDialog and the handlers that close it. The
 * never-show-again handler writes a setting before it closes the window. The open command starts a
 * process and leaves the window open.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ReviewViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Created once per view model, so the close handlers close the same window that ShowDialog
        /// opened.
        /// </summary>
        private RadWindow dialog;
        public ReviewViewModel()
        {
            dialog = new RadWindow();
            dialog.ResizeMode = System.Windows.ResizeMode.NoResize;
            
            NeverShowAgainCommand = new RelayCommand(OnNeverShowAgainCommand);
            RemainMeLaterCommand = new RelayCommand(OnRemainMeLaterCommand);
            GetDiscountCommand = new RelayCommand(OnGetDiscountCommand);
            OpenIntuitCommand = new RelayCommand(OnOpenIntuitCommand);
        }

        public ICommand NeverShowAgainCommand { get; set; }
        public ICommand RemainMeLaterCommand { get; set; }
        public ICommand GetDiscountCommand { get; set; }
        public ICommand OpenIntuitCommand { get; set; }

        public override void ShowDialog()
        {
            dialog.Header = Resources.Review;
            Controls.ReviewControl control = new Controls.ReviewControl();
            // Owner is assigned before ShowDialog, which lets CenterOwner centre the window over
            // the application's main window.
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Binding the control to this instance is how its buttons reach the four command
            // properties.
            control.DataContext = this;
            dialog.Content = control;
            dialog.ShowDialog();
        }

        private void OnOpenIntuitCommand()
        {
            // Starts a process from the resource string, so the review window stays open after
            // this handler runs.
            Process.Start(new ProcessStartInfo(Resources.IntuitURL));
        }

        private void OnGetDiscountCommand()
        {
        }

        private void OnRemainMeLaterCommand()
        {
            dialog.Close();
        }

        private void OnNeverShowAgainCommand()
        {
            // Both the settings key and the stored value come from resources; the value is written
            // before the window is closed.
            ServiceFactory.SettingsService.SetProperty(Resources.ReviewAfterMonths, Resources.Zero);
            dialog.Close();
        }
    }
}
