/*
 * Edits and saves the proxy settings. On construction they are loaded from Proxy.json under
 * NetworkSettings, or start blank if none are found. The dialog binds a NetworkSettingsControl to
 * this view model, and PersistCommand drives saving: fields are trimmed, Validate checks that
 * related fields are filled in together, and then the proxy is tested on a background task. Only a
 * passing test writes the file and closes the dialog; a failing one leaves the dialog open and
 * shows an alert.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class NetworkSettingsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// One window per view model instance; Persist closes this same window after a successful
        /// save.
        /// </summary>
        private RadWindow dialog = new RadWindow { ResizeMode = ResizeMode.NoResize };
        private string m_fadeMessage;
        private NetworkSetting m_importNetworkSetting;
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

        public NetworkSettingsViewModel()
        {
            PersistCommand = new RelayCommand(Persist);
            // If GetFile returns null or an object of another type, the as cast gives null and an
            // empty NetworkSetting is used, so ImportNetworkSetting is not null after
            // construction.
            var fileExist =
                ServiceFactory.FilePersistenceService.GetFile("NetworkSettings", "Proxy.json", typeof (NetworkSetting)) as NetworkSetting;
            ImportNetworkSetting = fileExist ?? new NetworkSetting();
        }

        public override void ShowDialog()
        {
            // Set title.
            dialog.Header = Resources.NetworkSettings;

            dialog.Owner = (ContentControl)Application.Current.MainWindow;
            // Set content
            var content = new NetworkSettingsControl();
            content.DataContext = this;

            dialog.Content = content;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            dialog.ShowDialog();
        }

        public void ActionCancelled()
        {
            // Resets the busy indicator that Persist turns on while the proxy is being checked.
            ShowBusy = false;
        }

        private void Persist()
        {
            // Trimming first turns a value of only spaces into an empty string, which Validate
            // then treats as not given.
            TrimNetworkSettings();
            if (Validate())
            {
                ShowBusy = true;
                AsyncManager.RunTaskBackground(() =>
                {
                    // An empty host means no proxy, so the network test is skipped and saving goes
                    // ahead; otherwise HttpService decides whether the proxy is usable. This runs
                    // off the UI thread so the window stays responsive during the test.
                    bool isValidProxy = string.IsNullOrEmpty(ImportNetworkSetting.ProxyHost) || ServiceFactory.HttpService.IsProperProxy(ImportNetworkSetting);

                    // The busy flag, the file write, the alerts and closing the window are all
                    // handled back on the UI thread.
                    RunTaskInUIBackground(() =>
                    {
                        ShowBusy = false;
                        if (isValidProxy)
                        {
                            ServiceFactory.FilePersistenceService.AddFile("NetworkSettings", "Proxy.json",
                                ImportNetworkSetting);
                            UIManager.ShowPopupAlert(Resources.Saved, Resources.NetworkSettingsSaved, null);
                            dialog.Close();
                        }
                        else
                        {
                            UIManager.ShowPopupAlert(Resources.InvalidProxyDetails, Resources.ProvideValidProxyDetails, null);
                        }

                    });
                });
            }
        }

        private void TrimNetworkSettings()
        {
            ImportNetworkSetting.ProxyHost = ImportNetworkSetting.ProxyHost?.Trim();
            ImportNetworkSetting.ProxyPort = ImportNetworkSetting.ProxyPort?.Trim();
            ImportNetworkSetting.ProxyUsername = ImportNetworkSetting.ProxyUsername?.Trim();
            ImportNetworkSetting.ProxyPassword = ImportNetworkSetting.ProxyPassword?.Trim();
            // The trimmed values are written into the existing object, so the change is raised for
            // ImportNetworkSetting itself to refresh the bindings.
            RaisePropertyChanged(() => ImportNetworkSetting);
        }

        /// <summary>
        /// Stops at the first broken rule and shows an alert for it. Host and port must be given
        /// together, and a given port must parse as an unsigned 32-bit integer ("8080" passes, "-1"
        /// and "80a" fail). Username and password must also come together, and credentials need a
        /// host. All fields empty passes, which saves a setting with no proxy.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyHost) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyPort))
            {
                UIManager.ShowPopupAlert(Resources.ProxyHost, Resources.ProvideProxyHost, null);
                return false;
            }

            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyPort) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyHost))
            {
                UIManager.ShowPopupAlert(Resources.ProxyPort, Resources.ProvideProxyPort, null);
                return false;
            }

            uint port;
            if (!string.IsNullOrEmpty(ImportNetworkSetting.ProxyPort) && !uint.TryParse(ImportNetworkSetting.ProxyPort, out port))
            {
                UIManager.ShowPopupAlert(Resources.ProxyPort, Resources.ProxyPortNotValid, null);
                return false;
            }

            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyUsername) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyPassword))
            {
                UIManager.ShowPopupAlert(Resources.ProxyUsername, Resources.ProvideProxyUsername, null);
                return false;
            }

            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyPassword) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyUsername))
            {
                UIManager.ShowPopupAlert(Resources.ProxyPassword, Resources.ProvideProxyPassword, null);
                return false;
            }

            if (string.IsNullOrEmpty(ImportNetworkSetting.ProxyHost) && !string.IsNullOrEmpty(ImportNetworkSetting.ProxyUsername))
            {
                UIManager.ShowPopupAlert(Resources.ProxyHost, Resources.ProvideProxyHost, null);
                return false;
            }
            return true;
        }
    }
}
