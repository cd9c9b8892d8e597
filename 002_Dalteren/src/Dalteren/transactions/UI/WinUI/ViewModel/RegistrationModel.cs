/*
 * Shows the registration dialog and registers the licence key the user enters. ShowDialog first
 * fills the key box from the current subscription info. RegisterCommand then checks the key with
 * the licence service on a background task. Back on the UI thread, it either alerts about an
 * invalid key or sends the fresh subscription info to ApplicationFooterViewModel and closes the
 * window.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class RegistrationModel : DialogViewModelBase
    {
        RadWindow dialog = new RadWindow {ResizeMode = ResizeMode.NoResize};
        public LicenseInfo LicenseInfo { get; set; }
        public ICommand RegisterCommand { get; set; }
        public string Licensekey { get; set; }

        public RegistrationModel()
        {
            RegisterCommand=new RelayCommand(Register);
        }

        public void Register()
        {
            ShowBusy = true;
            // Starts as invalid, so every path that does not reach a Licensed result shows the
            // invalid-key alert.
            var invalid = true;

            AsyncManager.RunTaskBackground(() =>
            {
                // A null key, or one of 20 characters or fewer, is rejected without calling the
                // service; 21 characters is the shortest key that is sent.
                if (Licensekey != null && Licensekey.Length > 20 && ServiceFactory.LicenseService.Register(Licensekey) == LicenseStatus.Licensed)
                    invalid = false;
                RunTaskInUIBackground(() =>
                {
                    ShowBusy = false;
                    if (invalid)
                    {
                        
                        UIManager.ShowPopupAlert(Resources.InvalidLicenseKey,Resources.EnterValidLicenseKey,null);
                    }
                    else
                    {
                    LicenseInfo info = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    // Addressed to ApplicationFooterViewModel, so only recipients of that type get
                    // the updated licence details.
                    MessengerInstance.Send<LicenseInfo, ApplicationFooterViewModel>(info);
                    UIManager.ShowPopupAlert(Resources.Success,Resources.RegistrationCompleted,null);
                     dialog.Close();  
                    }
                });

            });
        }

        public override void ShowDialog()
        {
            LicenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            Licensekey = LicenseInfo.LicenseKey;
            // Set title
            dialog.Header = Resources.Registration + " - " + Resources.ProductName;
            var content = new RegistrationWindow();
            
            dialog.Owner = (ContentControl)Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            content.DataContext = this;

            dialog.Content=content;
            dialog.ShowDialog();

        }

        public void ActionCancelled()
        {
            ShowBusy = false;
        }

    }
}
