/*
 * Loads the stored FTP and SFTP connection settings, shows them in one modal window bound to this
 * view model, and saves each kind separately through its own command. Each save trims the fields,
 * validates them, persists through the settings manager, then confirms and closes the window.
 * Validation stops at the first failing rule with a popup alert and leaves the dialog open. For
 * SFTP, a chosen private key file outside the application folder is copied into it first, so the
 * stored path points at the copy. The one RadWindow built in the constructor is shared by
 * ShowDialog and every command that closes it.
 */
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using Renci.SshNet;
using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using DalteRen.ExternalStore.Settings;
using DalteRen.ExternalStore.Manager;
using WF = System.Windows.Forms;

namespace Dalteren.transactions.UI.WinUI.ViewModel

{
    public class FTPSettingsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Shared by all instances; only the two save handlers write to it, from their catch
        /// blocks.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(FTPSettingsViewModel));

        #region "Fields"
        /// <summary>
        /// Created once per view model; ShowDialog fills and opens it, and the save and cancel
        /// handlers close this same instance.
        /// </summary>
        private RadWindow dialog;
        private FTPSetting m_fTPSetting;
        private SFTPSetting m_sFTPSetting;
        #endregion

        #region "Constructor"
        public FTPSettingsViewModel()
        {
            dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;

            // With nothing stored, new settings start on the standard ports, 21 for FTP and 22 for
            // SFTP; the port is kept as text and only parsed during validation.
            m_fTPSetting = ExternalStoreSettingsManager.GetFTPSetting() ?? new FTPSetting() { Port = "21" };
            m_sFTPSetting = ExternalStoreSettingsManager.GetSFTPSetting() ?? new SFTPSetting() { Port = "22" };
            // The view reaches these commands through the DataContext that ShowDialog sets to this
            // object.
            FTPSaveCommand = new RelayCommand(OnFTPSaveCommand);
            SFTPSaveCommand = new RelayCommand(OnSFTPSaveCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
            BrowseCommand = new RelayCommand(OnBrowseCommand);
        }

        #endregion

        #region "Public Properties"

        public ICommand FTPSaveCommand { get; set; }

        public ICommand SFTPSaveCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand BrowseCommand { get; set; }

        public FTPSetting FTPSetting
        {
            get
            {
                return m_fTPSetting;
            }
            set
            {
                // Set from MvvmLight assigns the field and raises a change notification for this
                // property only when the value differs.
                Set(() => FTPSetting, ref m_fTPSetting, value);
            }
        }
        public SFTPSetting SFTPSetting
        {
            get
            {
                return m_sFTPSetting;
            }
            set
            {
                Set(() => SFTPSetting, ref m_sFTPSetting, value);
            }
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Builds a fresh settings control on every call, with this view model as its DataContext,
        /// and blocks until the window is closed.
        /// </summary>
        public override void ShowDialog()
        {
            dialog.Header = Resources.FTP_SFTP_Settings ;
            dialog.Owner = (ContentControl)Application.Current.MainWindow;
            FTPSettingsControl fTPSettingsControl = new FTPSettingsControl();
            fTPSettingsControl.DataContext = this;
            dialog.Content = fTPSettingsControl;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }
        #endregion

        #region "Private Methods"

        private void OnFTPSaveCommand()
        {
            // Trimming must come before validation, so a host of "   " becomes "" and fails the
            // empty check.
            TrimFTPSetting();
            if(!ValidateFTPSetting())
            {
                return;
            }

            // On an exception the window stays open, so the user can correct the values and save
            // again.
            try
            {
                ExternalStoreSettingsManager.SaveFTPSetting(FTPSetting);
                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
                dialog.Close();
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
            }
        }

        private void OnSFTPSaveCommand()
        {
            TrimSFTPSetting();
            if (!ValidateSFTPSetting())
            {
                return;
            }
            try
            {
                // Copied key files go into the PARENT_FOLDER_NAME folder under the application
                // path.
                string appFolderPath = System.IO.Path.Combine(ServiceFactory.AppPath, Constants.PARENT_FOLDER_NAME);

                // A path already inside the application folder, such as one saved by an earlier
                // copy, is stored as is and not copied onto itself.
                if (!string.IsNullOrEmpty(SFTPSetting.PrivateKeyFilePath) && !(SFTPSetting.PrivateKeyFilePath.Contains(appFolderPath)))
                {

                    FileInfo fileInfo = new FileInfo(SFTPSetting.PrivateKeyFilePath);
                    // The copy keeps only the source extension, e.g. C:\keys\id.pem becomes <app
                    // folder>\Privatekey.pem.
                    string attachPath = string.Format(@"{0}\{1}{2}", appFolderPath, "Privatekey", fileInfo.Extension);

                    DirectoryInfo dir = new DirectoryInfo(appFolderPath);
                    // Every file in the folder whose name contains PRIVATE_KEY_FILE_NAME is
                    // deleted before the new key is copied in.
                    dir.GetFiles().ToList().ForEach(x =>
                    {
                        if (x.Name.Contains(Constants.PRIVATE_KEY_FILE_NAME))
                        {
                            File.Delete(x.FullName);
                        }
                    });
                    // Overwrite is allowed, so a file already at the target path is replaced; the
                    // setting is then pointed at the copy before it is saved.
                    File.Copy(fileInfo.FullName, attachPath, true);                    
                    SFTPSetting.PrivateKeyFilePath = attachPath;

                }

                ExternalStoreSettingsManager.SaveSFTPSetting(SFTPSetting);
                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
                dialog.Close();
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
            }
        }

        private void TrimFTPSetting()
        {
            FTPSetting.Host = FTPSetting.Host?.Trim();
            FTPSetting.Port = FTPSetting.Port?.Trim();
            FTPSetting.Username = FTPSetting.Username?.Trim();
            FTPSetting.Password = FTPSetting.Password?.Trim();
        }

        /// <summary>
        /// Also trims the password and the key path, so surrounding spaces in either are not
        /// stored.
        /// </summary>
        private void TrimSFTPSetting()
        {
            SFTPSetting.Host = SFTPSetting.Host?.Trim();
            SFTPSetting.Port = SFTPSetting.Port?.Trim();
            SFTPSetting.Username = SFTPSetting.Username?.Trim();
            SFTPSetting.Password = SFTPSetting.Password?.Trim();
            SFTPSetting.PrivateKeyFilePath = SFTPSetting.PrivateKeyFilePath?.Trim();
        }

        /// <summary>
        /// Host is required and the port must parse as an int. A password without a username is
        /// rejected, while a username with no password passes.
        /// </summary>
        private bool ValidateFTPSetting()
        {
            if (string.IsNullOrEmpty(FTPSetting.Host))
            {
                UIManager.ShowPopupAlert(Resources.HostHeader, Resources.HostMessage);
                return false;
            }
            
            if (string.IsNullOrEmpty(FTPSetting.Port) || !int.TryParse(FTPSetting.Port, out int port))
            {
                UIManager.ShowPopupAlert(Resources.PortHeader, Resources.PortMessage);
                return false;
            }

            if (!string.IsNullOrEmpty(FTPSetting.Password) && string.IsNullOrEmpty(FTPSetting.Username))
            {
                UIManager.ShowPopupAlert(Resources.UsernameHeader, Resources.UsernameMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Host and a parseable port are required as for FTP, and the username is always required.
        /// At least one of password or key path must be given, and a given key path must load.
        /// </summary>
        private bool ValidateSFTPSetting()
        {
            if (string.IsNullOrEmpty(SFTPSetting.Host))
            {
                UIManager.ShowPopupAlert(Resources.HostHeader, Resources.HostMessage);
                return false;
            }

            if (string.IsNullOrEmpty(SFTPSetting.Port) || !int.TryParse(SFTPSetting.Port, out int port))
            {
                UIManager.ShowPopupAlert(Resources.PortHeader, Resources.PortMessage);
                return false;
            }

            if (string.IsNullOrEmpty(SFTPSetting.Username))
            {
                UIManager.ShowPopupAlert(Resources.UsernameHeader, Resources.UsernameMessage);
                return false;
            }

            if (string.IsNullOrEmpty(SFTPSetting.Password) && string.IsNullOrEmpty(SFTPSetting.PrivateKeyFilePath))
            {
                UIManager.ShowPopupAlert(Resources.PasswordOrPrivateKeyHeader, Resources.PasswordOrPrivateKeyMessage);
                return false;
            }

            if (!string.IsNullOrEmpty(SFTPSetting.PrivateKeyFilePath))
            {
                try
                {
                    // SSH.NET parses the key file here with the password as its passphrase; the
                    // object is discarded, and any exception, whether an unreadable file, a bad
                    // format or a wrong passphrase, turns into the key alert. This check runs on
                    // the path the user chose, before the save handler copies the file.
                    PrivateKeyFile keyFile = new PrivateKeyFile(SFTPSetting.PrivateKeyFilePath, SFTPSetting.Password);
                }
                catch (Exception)
                {
                    UIManager.ShowPopupAlert(Resources.PrivateKeyHeader, Resources.PrivateKeyMessage);
                    return false;
                }
            }

            return true;
        }

        private void OnCancelCommand()
        {
            // Closes without persisting anything.
            dialog.Close();
        }

        /// <summary>
        /// Only records the chosen path; the key file is copied into the application folder when
        /// SFTP settings are saved.
        /// </summary>
        private void OnBrowseCommand()
        {
            WF.OpenFileDialog openFileDialog = new WF.OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.ShowReadOnly = true;
            openFileDialog.Multiselect = false;

            if (openFileDialog.ShowDialog() == WF.DialogResult.OK)
            {
                // Multiselect is off, so at most one file is taken.
                if (openFileDialog.FileNames.Count() > 0)
                {
                    SFTPSetting.PrivateKeyFilePath = openFileDialog.FileName;
                    // The existing setting object was changed rather than replaced, so Set would
                    // not fire; notifying SFTPSetting explicitly makes bindings re-read the new
                    // path.
                    RaisePropertyChanged(() => SFTPSetting);
                }
            }
        }
        #endregion

    }
}
