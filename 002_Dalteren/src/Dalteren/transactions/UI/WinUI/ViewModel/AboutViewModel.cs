/*
 * Shows a modal about dialog. ShowDialog first loads the current subscription data into
 * LicenseInfo, then builds a non-resizable RadWindow centred over the application's main window.
 * That window hosts an AboutControl whose DataContext is this view model, so the control can read
 * LicenseInfo.
 */
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// View model for about window.
    /// </summary>
    public class AboutViewModel : DialogViewModelBase
    {
        LicenseInfo _licenseInfo;

        /// <summary>
        /// Show about window.
        /// </summary>
        public override void ShowDialog()
        {
            // The data is loaded before the window is built, so the control sees it on first
            // display. Each call to ShowDialog fetches it again.
            LicenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();

            var window = new RadWindow();
            window.ResizeMode = System.Windows.ResizeMode.NoResize;
            window.Header = Resources.About + " " + Resources.ProductName;
            var aboutControl = new AboutControl();
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            aboutControl.DataContext = this;
            window.Content = aboutControl;
            window.ShowDialog();
        }

        public LicenseInfo LicenseInfo
        {
            get { return _licenseInfo; }
            set { _licenseInfo = value; }
        }

    }
}
