/*
 * Shows a modal, fixed-size About window centred on the application's main window. Its content
 * binds to this view model to show subscription details, which are fetched from the license
 * service each time the window opens.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.CustomControl;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Telerik.Windows.Controls;
using SR = Dalteren.transactions.UI.WinUI.Properties.Resources;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class AboutViewModel : DialogViewModelBase
    {
        LicenseInfo licenseInfo;
        public LicenseInfo LicenseInfo
        {
            get { return licenseInfo; }
            set { licenseInfo = value; }
        }

        public override void ShowDialog()
        {
            // This is fetched before the content is bound because the setter raises no change
            // notification, so assigning it later would not refresh the control.
            LicenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            var dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;
            dialog.Header = SR.About + "  " + SR.ProductName;
            var content = new AboutControl();
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            content.DataContext = this;
            dialog.Content = content;
            dialog.ShowDialog();
        }
    }
}
