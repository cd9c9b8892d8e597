/*
 * Drives a modal dialog for Google Drive and Dropbox account settings, built the same way as the
 * FTP/SFTP dialog. Both settings are loaded at construction, and an empty object stands in when
 * none is stored. ShowDialog shows a GoogleDriveSettingsControl bound to this instance. Each save
 * command trims its setting, requires a username and password, saves, confirms and closes. The
 * save calls are not inside a try block, so an exception from the manager leaves the handler
 * before the confirmation and Close.
 */
using GalaSoft.MvvmLight.Command;
using Renci.SshNet;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using System;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// One dialog serves two providers, and each save persists only its own setting.
    /// </summary>
    public class GoogleDriveSettingsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Created in the constructor and reused by ShowDialog; the save and cancel handlers close
        /// it.
        /// </summary>
        Telerik.Windows.Controls.RadWindow dialog;

        public GoogleDriveSettingsViewModel()
        {
            dialog = new Telerik.Windows.Controls.RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;

            // The ?? fallback gives the bindings and trim methods a non-null target; unlike FTP
            // and SFTP, no default values are filled in.
            m_googleDriveSetting = DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.GetGoogleDriveSetting() ?? new DalteRen.ExternalStore.Settings.GoogleDriveSetting();
            m_dropBoxSetting = DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.GetDropBoxSetting() ?? new DalteRen.ExternalStore.Settings.DropBoxSetting();

            // No CanExecute predicate is given, so validation runs only when a handler is invoked.
            GoogleDriveSaveCommand = new RelayCommand(OnGoogleDriveSaveCommand);
            DropBoxSaveCommand = new RelayCommand(OnDropBoxSaveCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
        }

        public DalteRen.ExternalStore.Settings.GoogleDriveSetting GoogleDriveSetting
        {
            get
            {
                return m_googleDriveSetting;
            }

            set
            {
                // Raises PropertyChanged only when a different object is assigned.
                Set(() => GoogleDriveSetting, ref m_googleDriveSetting, value);
            }
        }
        DalteRen.ExternalStore.Settings.GoogleDriveSetting m_googleDriveSetting = null;

        public DalteRen.ExternalStore.Settings.DropBoxSetting DropBoxSetting
        {
            get
            {
                return m_dropBoxSetting;
            }

            set
            {
                Set(() => DropBoxSetting, ref m_dropBoxSetting, value);
            }
        }
        DalteRen.ExternalStore.Settings.DropBoxSetting m_dropBoxSetting = null;

        public ICommand GoogleDriveSaveCommand { get; set; }
        public ICommand DropBoxSaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public override void ShowDialog()
        {
            dialog.Header = transactions.UI.WinUI.Properties.Resources.GoogleDrive_DropBox_Settings;
            dialog.Owner = Application.Current.MainWindow;
            GoogleDriveSettingsControl dialogControl = new GoogleDriveSettingsControl();
            // The control binds to GoogleDriveSetting, DropBoxSetting and the three commands
            // through this DataContext.
            dialogControl.DataContext = this;
            dialog.Content = dialogControl;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void OnGoogleDriveSaveCommand()
        {
            // Trimming first makes a username of "  " become "" and fail validation.
            TrimGoogleDriveSetting();
            if (!ValidateGoogleDriveSettings()) return;

            // Reached only when validation passes; the popup confirms the save before the window
            // closes.
            DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.SaveGoogleDriveSetting(GoogleDriveSetting);
            UIManager.ShowPopupAlert(Properties.Resources.Saved, Properties.Resources.SavedSuccessfully);
            dialog.Close();
        }

        private void OnDropBoxSaveCommand()
        {
            TrimDropBoxSetting();
            if (!ValidateDropBoxSettings()) return;

            DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.SaveDropBoxSetting(DropBoxSetting);
            UIManager.ShowPopupAlert(Properties.Resources.Saved, Properties.Resources.SavedSuccessfully);
            dialog.Close();
        }

        private void OnCancelCommand()
        {
            dialog.Close();
        }

        private void TrimGoogleDriveSetting()
        {
            GoogleDriveSetting.Username = GoogleDriveSetting.Username?.Trim();
            GoogleDriveSetting.Password = GoogleDriveSetting.Password?.Trim();
            // Folder is trimmed but never validated, so an empty folder is accepted.
            GoogleDriveSetting.Folder = GoogleDriveSetting.Folder?.Trim();
        }

        /// <summary>
        /// The username is checked before the password, and only the first failing field is
        /// reported.
        /// </summary>
        private bool ValidateGoogleDriveSettings()
        {
            if (string.IsNullOrEmpty(GoogleDriveSetting.Username))
            {
                UIManager.ShowPopupAlert(Properties.Resources.UsernameHeader, Properties.Resources.UsernameMessage);
                return false;
            }

            if (string.IsNullOrEmpty(GoogleDriveSetting.Password))
            {
                UIManager.ShowPopupAlert(Properties.Resources.PasswordHeader, Properties.Resources.PasswordMessage);
                return false;
            }

            return true;
        }

        private void TrimDropBoxSetting()
        {
            // Mirrors TrimGoogleDriveSetting for the Dropbox fields, with null values left as
            // null.
            DropBoxSetting.Username = DropBoxSetting.Username?.Trim();
            DropBoxSetting.Password = DropBoxSetting.Password?.Trim();
            DropBoxSetting.Folder = DropBoxSetting.Folder?.Trim();
        }

        /// <summary>
        /// Applies the same rules as ValidateGoogleDriveSettings: both username and password are
        /// required, and Folder may be empty.
        /// </summary>
        private bool ValidateDropBoxSettings()
        {
            if (string.IsNullOrEmpty(DropBoxSetting.Username))
            {
                UIManager.ShowPopupAlert(Properties.Resources.UsernameHeader, Properties.Resources.UsernameMessage);
                return false;
            }

            if (string.IsNullOrEmpty(DropBoxSetting.Password))
            {
                UIManager.ShowPopupAlert(Properties.Resources.PasswordHeader, Properties.Resources.PasswordMessage);
                return false;
            }

            return true;
        }
    }
}
