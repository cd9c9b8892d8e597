using GalaSoft.MvvmLight.Command;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Dialog view model for proxy settings: loads the saved network setting, and on Persist trims,
    /// validates, tests and saves it before closing.
    /// </summary>
    public class NetworkSettingsViewModel : DialogViewModelBase
    {
        private RadWindow dialog = new RadWindow {ResizeMode = ResizeMode.NoResize};

        private string m_fadeMessage;

        private NetworkSetting m_importNetworkSetting;

        public NetworkSettingsViewModel()
        {
            //Set up commands
            PersistCommand = new RelayCommand(Persist);

            //Loads user's proxy inputs
            NetworkSetting tempSettings =
                ServiceFactory.FilePersistenceService.GetFile(SettingTypes.Miscellaneous, SettingsName.Network,
                    typeof (NetworkSetting)) as NetworkSetting;

            //When no previous proxy setting are loaded, declare a new instance.
            if (tempSettings == null)
            {
                tempSettings = new NetworkSetting();
            }

            // A fresh NetworkSetting is used when nothing was saved, so the property is never null
            // after construction and Persist can read its fields.
            ImportNetworkSetting = tempSettings;
        }
      
        
        public string FadeMessage
        {
            get { return m_fadeMessage; }
            set { Set(() => FadeMessage, ref m_fadeMessage, value); }
        }

        

        public NetworkSetting ImportNetworkSetting
        {
            get { return m_importNetworkSetting; }

            set { Set(() => ImportNetworkSetting, ref m_importNetworkSetting, value); }
        }

        public ICommand PersistCommand { get; set; }

        public override void ShowDialog()
        {
            dialog.Header = Resources.NetworkSettings;

            dialog.Owner = Application.Current.MainWindow;
            var networkSettingsControl = new NetworkSettingsControl();
            networkSettingsControl.DataContext = this;
            dialog.Content = networkSettingsControl;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        public void ActionCancelled()
        {
            ShowBusy = false;
        }

        /// <summary>
        /// Order matters: trimming runs before Validate so whitespace-only entries count as empty,
        /// and the save happens only after the background proxy check succeeds.
        /// </summary>
        private void Persist()
        {
            //Trim the entries provided by the user in the fields
            TrimNetworkSettings();

            // A failed check has already shown its own alert, so nothing more is done and the
            // dialog stays open.
            if (!Validate())
                return;

            
            //Show busy status in the screen till the proxy is validated
            ShowBusy = true;

            //Proxy validation runs within a background asynchronous thread
            AsyncManager.RunTaskBackground(() =>
            {
                //Checks if the proxy is valid to be added to persist proxy settings
                bool isValidProxy = string.IsNullOrEmpty(ImportNetworkSetting.ProxyHost) ||
                                    ServiceFactory.HttpService.IsProperProxy(ImportNetworkSetting);

                // The check runs off the UI thread, so the busy flag, alerts, saving and closing
                // are marshalled back to it.
                RunTaskInUIBackground(() =>
                {
                    ShowBusy = false;

                    // An empty host counts as valid without a network call, so saving with no
                    // proxy clears the proxy settings instead of being rejected.
                    if (isValidProxy)
                    {
                        //Persist proxy settings
                        ServiceFactory.FilePersistenceService.AddFile(SettingTypes.Miscellaneous, SettingsName.Network, ImportNetworkSetting);

                        UIManager.ShowPopupAlert(Resources.Saved, Resources.NetworkSettingsSaved,null);

                        //Close dialog
                        dialog.Close();
                    }
                    else
                    {
                        UIManager.ShowPopupAlert(Resources.InvalidProxyDetails, Resources.ProvideValidProxyDetails, null);
                    }
                });
            });

        }

       /// <summary>
        /// Trim the values provided in network settings fields
       /// </summary>
        private void TrimNetworkSettings()
        {
            //Host, port, username and password are trimmed to eliminate any space errors
            ImportNetworkSetting.ProxyHost = ImportNetworkSetting.ProxyHost?.Trim();
            // The null-conditional keeps unset fields null rather than throwing; Validate treats
            // null and empty alike.
            ImportNetworkSetting.ProxyPort = ImportNetworkSetting.ProxyPort?.Trim();
            ImportNetworkSetting.ProxyUsername = ImportNetworkSetting.ProxyUsername?.Trim();
            ImportNetworkSetting.ProxyPassword = ImportNetworkSetting.ProxyPassword?.Trim();

            //Sends a notification that proxy network settings are changed
            RaisePropertyChanged(() => ImportNetworkSetting);
        }

        /// <summary>
        /// Returns false on the first broken rule and shows one alert for it. Allowed states: all
        /// fields empty; host and port only; or host, port, username and password together.
        /// </summary>
        private bool Validate()
        {
            uint port;

            //Proxy validation performed based on some fundamental elements required to validate proper proxy values

            //Validates Proxy Host
            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyHost) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyPort))
            {
                // A port without a host is rejected; a host without a port is caught by the next
                // check.
                UIManager.ShowPopupAlert(Resources.ProxyHost, Resources.ProvideProxyHost, null);
                return false;
            }

            //Validates Proxy Port available when proxy host available
            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyPort) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyHost))
            {
                UIManager.ShowPopupAlert(Resources.ProxyPort, Resources.ProvideProxyPort, null);
                return false;

            }

            //Validates Proxy Port value
            if (!string.IsNullOrEmpty(ImportNetworkSetting.ProxyPort) && !uint.TryParse(ImportNetworkSetting.ProxyPort, out port))
            {
                // The port must parse as an unsigned 32-bit integer, for example "8080"; "-1" or
                // "80a" fail. Its range is not limited to 65535 here.
                UIManager.ShowPopupAlert(Resources.ProxyPort, Resources.ProxyPortNotValid, null);
                return false;

            }

            //Validates Proxy Username & Password are dependent

            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyUsername) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyPassword))
            {
                // Username and password must be given together; either one alone is rejected.
                UIManager.ShowPopupAlert(Resources.ProxyUsername, Resources.ProvideProxyUsername, null);
                return false;
            }

            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyPassword) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyUsername))
            {
                UIManager.ShowPopupAlert(Resources.ProxyPassword, Resources.ProvideProxyPassword, null);
                return false;
            }

            //Validates Proxy Authentication is also dependant to Proxy Host 
            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyHost) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyUsername))
            {
                // Credentials are rejected when no host is set, since there is no proxy to log in
                // to.
                UIManager.ShowPopupAlert(Resources.ProxyHost, Resources.ProvideProxyHost, null);
                return false;
            }

            return true;
        }
       
    }
}
