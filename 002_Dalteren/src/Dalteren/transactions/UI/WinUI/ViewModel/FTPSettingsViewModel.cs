/*
 * Builds a modal dialog for editing FTP and SFTP connection settings, which are loaded from the
 * external-store settings manager when the view model is constructed. ShowDialog hosts an
 * FTPSettingsControl in a RadWindow and binds it to this view model. Each save command trims its
 * own setting, validates it and saves it, then confirms and closes; a save error is logged and
 * shown while the dialog stays open. Before the SFTP setting is saved, a chosen private key file
 * is copied into a temp folder under the application path, and the setting is pointed at that
 * copy. Browse only fills in the key path; the copy happens at save time.
 */
using GalaSoft.MvvmLight.Command;
using Renci.SshNet;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Holds two independent settings objects, and each save command persists only its own.
    /// </summary>
    public class FTPSettingsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Used only to log exceptions caught while saving.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(FTPSettingsViewModel));

        /// <summary>
        /// Created once in the constructor; ShowDialog fills and shows it, and the save and cancel
        /// handlers close it.
        /// </summary>
        Telerik.Windows.Controls.RadWindow dialog;

        public FTPSettingsViewModel()
        {
            dialog = new Telerik.Windows.Controls.RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;

            // If nothing is stored, a new setting gets port "21"; ports stay strings for text
            // binding and are parsed only during validation.
            var fTPSetting = DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.GetFTPSetting();
            if (fTPSetting == null)
            {
                fTPSetting = new DalteRen.ExternalStore.Settings.FTPSetting();
                fTPSetting.Port = "21";
            }
            m_fTPSetting = fTPSetting;

            var sFTPSetting = DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.GetSFTPSetting();
            if (sFTPSetting == null)
            {
                sFTPSetting = new DalteRen.ExternalStore.Settings.SFTPSetting();
                sFTPSetting.Port = "22";
            }
            m_sFTPSetting = sFTPSetting;

            // No CanExecute predicate is given, so the commands are always enabled and all
            // checking happens inside the handlers.
            FTPSaveCommand = new RelayCommand(OnFTPSaveCommand);
            SFTPSaveCommand = new RelayCommand(OnSFTPSaveCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
            BrowseCommand = new RelayCommand(OnBrowseCommand);
        }

        public DalteRen.ExternalStore.Settings.FTPSetting FTPSetting
        {
            get
            {
                return m_fTPSetting;
            }

            set
            {
                // Set raises PropertyChanged only when the new value differs from the stored one.
                Set(() => FTPSetting, ref m_fTPSetting, value);
            }
        }
        DalteRen.ExternalStore.Settings.FTPSetting m_fTPSetting = null;

        public DalteRen.ExternalStore.Settings.SFTPSetting SFTPSetting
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
        DalteRen.ExternalStore.Settings.SFTPSetting m_sFTPSetting = null;

        public ICommand FTPSaveCommand { get; set; }
        public ICommand SFTPSaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand BrowseCommand { get; set; }

        public override void ShowDialog()
        {
            dialog.Header = transactions.UI.WinUI.Properties.Resources.FTP_SFTP_Settings;
            dialog.Owner = Application.Current.MainWindow;
            FTPSettingsControl dialogControl = new FTPSettingsControl();
            // The control's bindings resolve against this instance, reaching FTPSetting,
            // SFTPSetting and the four commands.
            dialogControl.DataContext = this;
            dialog.Content = dialogControl;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void OnFTPSaveCommand()
        {
            // Trimming comes before validation so that a host of "   " becomes "" and fails the
            // empty check.
            TrimFTPSetting();
            if (!ValidateFTPSetting()) return;

            try
            {
                // If the manager throws, the error is logged and shown, and dialog.Close is
                // skipped so the user can correct the values and retry.
                DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.SaveFTPSetting(FTPSetting);
                UIManager.ShowPopupAlert(Properties.Resources.Saved, Properties.Resources.SavedSuccessfully);
                dialog.Close();
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                UIManager.ShowPopupAlert(Properties.Resources.Error, ex.Message);
            }
        }

        private void OnSFTPSaveCommand()
        {
            TrimSFTPSetting();
            if (!ValidateSFTPSetting()) return;

            try
            {
                var tempPath = Path.Combine(ServiceFactory.AppPath, "temp");
                // The copy is skipped when no key is set or the path already lies inside the temp
                // folder, such as on a re-save after an earlier save redirected it there. The
                // check is a substring match.
                if (!string.IsNullOrEmpty(SFTPSetting.PrivateKeyFilePath) && !SFTPSetting.PrivateKeyFilePath.Contains(tempPath))
                {
                    var privateKeyFileInfo = new FileInfo(SFTPSetting.PrivateKeyFilePath);
                    // For example, a chosen key "id_rsa.ppk" becomes
                    // "temp\dalteren_transactions_ssh_privatekey.ppk" under the application path;
                    // the original extension is kept.
                    var destPrivateKeyFilePath = string.Format("{0}\\dalteren_transactions_ssh_privatekey{1}", tempPath, privateKeyFileInfo.Extension);

                    // Removes every earlier copy whose name holds the fixed prefix, whatever its
                    // extension, so an old ".pem" copy does not remain beside a new ".ppk".
                    new DirectoryInfo(tempPath).GetFiles().ToList().ForEach(x =>
                    {
                        if (x.Name.Contains("dalteren_transactions_ssh_privatekey"))
                            File.Delete(x.FullName);
                    });

                    File.Copy(privateKeyFileInfo.FullName, destPrivateKeyFilePath, true);
                    // The path is repointed only after File.Copy succeeds (overwrite allowed), so
                    // a failed copy keeps the user's original path in the setting.
                    SFTPSetting.PrivateKeyFilePath = destPrivateKeyFilePath;
                }

                DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.SaveSFTPSetting(SFTPSetting);
                UIManager.ShowPopupAlert(Properties.Resources.Saved, Properties.Resources.SavedSuccessfully);
                dialog.Close();
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                UIManager.ShowPopupAlert(Properties.Resources.Error, ex.Message);
            }
        }

        private void TrimFTPSetting()
        {
            // The null-conditional leaves null fields null instead of throwing; validation treats
            // null and empty the same.
            FTPSetting.Host = FTPSetting.Host?.Trim();
            FTPSetting.Port = FTPSetting.Port?.Trim();
            FTPSetting.Username = FTPSetting.Username?.Trim();
            FTPSetting.Password = FTPSetting.Password?.Trim();
        }

        private void TrimSFTPSetting()
        {
            SFTPSetting.Host = SFTPSetting.Host?.Trim();
            SFTPSetting.Port = SFTPSetting.Port?.Trim();
            SFTPSetting.Username = SFTPSetting.Username?.Trim();
            SFTPSetting.Password = SFTPSetting.Password?.Trim();
            SFTPSetting.PrivateKeyFilePath = SFTPSetting.PrivateKeyFilePath?.Trim();
        }

        /// <summary>
        /// The checks run in order, and the first failure shows its alert and returns false. The
        /// port must pass int.TryParse, so "21" passes and "ftp" fails.
        /// </summary>
        private bool ValidateFTPSetting()
        {
            if (string.IsNullOrEmpty(FTPSetting.Host))
            {
                UIManager.ShowPopupAlert(Properties.Resources.HostHeader, Properties.Resources.HostMessage);
                return false;
            }

            int port;
            if (string.IsNullOrEmpty(FTPSetting.Port) || !int.TryParse(FTPSetting.Port, out port))
            {
                UIManager.ShowPopupAlert(Properties.Resources.PortHeader, Properties.Resources.PortMessage);
                return false;
            }

            // A username is optional for FTP unless a password is given. Empty/empty passes, while
            // a password with no username fails.
            if (!string.IsNullOrEmpty(FTPSetting.Password) && string.IsNullOrEmpty(FTPSetting.Username))
            {
                UIManager.ShowPopupAlert(Properties.Resources.UsernameHeader, Properties.Resources.UsernameMessage);
                return false;
            }

            return true;
        }

        private bool ValidateSFTPSetting()
        {
            if (string.IsNullOrEmpty(SFTPSetting.Host))
            {
                UIManager.ShowPopupAlert(Properties.Resources.HostHeader, Properties.Resources.HostMessage);
                return false;
            }

            int port;
            if (string.IsNullOrEmpty(SFTPSetting.Port) || !int.TryParse(SFTPSetting.Port, out port))
            {
                UIManager.ShowPopupAlert(Properties.Resources.PortHeader, Properties.Resources.PortMessage);
                return false;
            }

            // Unlike FTP, SFTP always needs a username, plus either a password or a private key.
            if (string.IsNullOrEmpty(SFTPSetting.Username))
            {
                UIManager.ShowPopupAlert(Properties.Resources.UsernameHeader, Properties.Resources.UsernameMessage);
                return false;
            }

            if (string.IsNullOrEmpty(SFTPSetting.Password) && string.IsNullOrEmpty(SFTPSetting.PrivateKeyFilePath))
            {
                UIManager.ShowPopupAlert(Properties.Resources.PasswordOrPrivateKeyHeader, Properties.Resources.PasswordOrPrivateKeyMessage);
                return false;
            }

            if (!string.IsNullOrEmpty(SFTPSetting.PrivateKeyFilePath))
            {
                try
                {
                    // Loads the key with Password as its passphrase to prove it can be read and
                    // decrypted. The object is discarded, and any exception becomes the
                    // private-key alert.
                    var prk = new PrivateKeyFile(SFTPSetting.PrivateKeyFilePath, SFTPSetting.Password);
                }
                catch (Exception)
                {
                    UIManager.ShowPopupAlert(Properties.Resources.PrivateKeyHeader, Properties.Resources.PrivateKeyMessage);
                    return false;
                }
            }

            return true;
        }

        private void OnCancelCommand()
        {
            dialog.Close();
        }

        private void OnBrowseCommand()
        {
            // A Windows Forms file picker is used here from a WPF view model.
            System.Windows.Forms.OpenFileDialog F_Dialog = new System.Windows.Forms.OpenFileDialog();
            F_Dialog.RestoreDirectory = true;
            F_Dialog.ShowReadOnly = true;
            F_Dialog.Multiselect = false;
            if (F_Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (F_Dialog.FileNames.Count() > 0)
                {
                    // Only the path is stored here; the copy into the temp folder happens in
                    // OnSFTPSaveCommand.
                    SFTPSetting.PrivateKeyFilePath = F_Dialog.FileName;
                    // The path was set on the existing object, so the change is raised for the
                    // whole SFTPSetting property to make bindings re-read it.
                    RaisePropertyChanged(() => SFTPSetting);
                }
            }
        }
    }
}
