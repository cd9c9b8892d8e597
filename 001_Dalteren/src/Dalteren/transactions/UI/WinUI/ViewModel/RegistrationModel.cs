/*
 * Runs the registration dialog for entering a license key. ShowDialog reads the current
 * subscription info, fills in its key, and opens RegistrationWindow bound to this model in a modal
 * window centred on the main window. Register checks the key on a background task, then returns to
 * the UI thread to clear the busy flag and show the result. On success it sends fresh license info
 * to ApplicationFooterViewModel and closes the dialog.
 */
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class RegistrationModel : DialogViewModelBase
    {
        public RegistrationModel()
        {
            dialog.ResizeMode = ResizeMode.NoResize;

            RegisterCommand = new RelayCommand(Register);
        }

        private RadWindow dialog = new RadWindow();

        private LicenseInfo m_LicenseDetails;

        public LicenseInfo LicenseInfo
        {
            get { return m_LicenseDetails; }
            set { m_LicenseDetails = value; }
        }

        public ICommand RegisterCommand { get; set; }

        public void Register()
        {
            ShowBusy = true;
            // Starts as true and is cleared only when the key is longer than 20 characters and the
            // service returns Licensed. A null key, a 20-character key or any other status shows
            // the invalid-key alert, and a key that short never reaches the service.
            bool invalid = true;

            AsyncManager.RunTaskBackground(() =>
            {
                if (Licensekey != null && Licensekey.Length > 20)
                {
                    if (ServiceFactory.LicenseService.Register(Licensekey) == LicenseStatus.Licensed)
                    {
                        invalid = false;
                    }
                }
                    
                // The flag set on the background task tells this UI-thread step the result, so the
                // alert and the dialog close happen on the UI thread.
                RunTaskInUIBackground(() =>
                {
                    ShowBusy = false;
                    if (invalid)
                    {
                        UIManager.ShowPopupAlert(Resources.InvalidLicenseKey, Resources.EnterValidLicenseKey,null);
                        return;
                    }

                    // Subscription info is read again after registering, so the footer gets the
                    // new license state and not the one loaded when the dialog opened.
                    var licenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    MessengerInstance.Send<LicenseInfo, ApplicationFooterViewModel>(licenseInfo);
                    UIManager.ShowPopupAlert(Resources.Success, Resources.RegistrationCompleted, null);
                    dialog.Close();
                });
            });
        }


        public override void ShowDialog()
        {
            LicenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // Fills the key field with the stored key. The ShowDialog call below blocks until the
            // dialog is closed.
            Licensekey = LicenseInfo.LicenseKey;
            dialog.Header = Resources.Registration + " " + Resources.ProductName;
            var registrationWindow = new RegistrationWindow();
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            registrationWindow.DataContext = this;
            dialog.Content = registrationWindow;
            dialog.ShowDialog();
        }

        public void ActionCancelled()
        {
            // Only clears the busy flag. It does not close the dialog or stop a registration
            // already running.
            ShowBusy = false;
        }

        private string m_licensekey;

        public string Licensekey
        {
            get { return m_licensekey; }
            set { m_licensekey = value; }
        }

    }
}
