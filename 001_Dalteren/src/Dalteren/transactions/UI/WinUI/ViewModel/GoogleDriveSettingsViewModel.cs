/*
 * Loads the stored Google Drive and Dropbox account settings, or empty ones when none are stored,
 * and shows both in one modal window bound to this view model. Each provider has its own save
 * command that trims the fields, requires a username and a password, persists through the settings
 * manager, then confirms and closes the window. A failed check shows a popup alert and leaves the
 * window open. No exception handling surrounds the save calls, so an exception from the settings
 * manager leaves the handler before the confirmation and close.
 */
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using DalteRen.ExternalStore.Settings;
using DalteRen.ExternalStore.Manager;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class GoogleDriveSettingsViewModel : DialogViewModelBase
    {
        #region "Fields"
        /// <summary>
        /// Created once per view model; ShowDialog fills and opens it, and the save and cancel
        /// handlers close this same instance.
        /// </summary>
        private RadWindow dialog;
        private GoogleDriveSetting m_googleDriveSetting;
        private DropBoxSetting m_dropBoxSetting;
        
        #endregion

        #region "Constructor"
        public GoogleDriveSettingsViewModel()
        {
            dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;

            // An empty setting object stands in when nothing is stored, so the bindings and trim
            // steps never see a null setting.
            m_googleDriveSetting = ExternalStoreSettingsManager.GetGoogleDriveSetting() ?? new GoogleDriveSetting();
            m_dropBoxSetting = ExternalStoreSettingsManager.GetDropBoxSetting() ?? new DropBoxSetting();
            GoogleDriveSaveCommand = new RelayCommand(OnGoogleDriveSaveCommand);
            DropBoxSaveCommand = new RelayCommand(OnDropBoxSaveCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);            
        }
        #endregion

        #region "Public Properties"

        public ICommand GoogleDriveSaveCommand { get; set; }

        public ICommand DropBoxSaveCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public GoogleDriveSetting GoogleDriveSetting
        {
            get
            {
                return m_googleDriveSetting;
            }
            set
            {
                Set(() => GoogleDriveSetting, ref m_googleDriveSetting, value);
            }
        }

        public DropBoxSetting DropBoxSetting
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

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Builds a fresh control on every call, with this view model as its DataContext, and
        /// blocks until the window is closed.
        /// </summary>
        public override void ShowDialog()
        {
            dialog.Header = Resources.GoogleDrive_DropBox_Settings;
            dialog.Owner = (ContentControl)Application.Current.MainWindow;
            GoogleDriveSettingsControl GoogleDriveSettingsControl = new GoogleDriveSettingsControl();
            GoogleDriveSettingsControl.DataContext = this;
            dialog.Content = GoogleDriveSettingsControl;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }
        #endregion

        #region "Private Methods"

        private void OnGoogleDriveSaveCommand()
        {
            // Trimming must come before validation, so a username of "  " becomes "" and is
            // rejected.
            TrimGoogleDriveSetting();
            if (!ValidateGoogleDriveSettings())
            {
                return;
            }

            // Reached only when validation passes; the window closes after the confirmation alert.
            ExternalStoreSettingsManager.SaveGoogleDriveSetting(GoogleDriveSetting);
            UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
            dialog.Close();
        }

        private void OnDropBoxSaveCommand()
        {
            TrimDropBoxSetting();
            if (!ValidateDropBoxSettings())
            {
                return;
            }

            // Same order as the Google Drive save: persist, confirm, then close.
            ExternalStoreSettingsManager.SaveDropBoxSetting(DropBoxSetting);
            UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
            dialog.Close();
        }

        private void OnCancelCommand()
        {
            // Closes without persisting anything.
            dialog.Close();
        }

        private void TrimGoogleDriveSetting()
        {
            GoogleDriveSetting.Username = GoogleDriveSetting.Username?.Trim();
            GoogleDriveSetting.Password = GoogleDriveSetting.Password?.Trim();
            // Folder is trimmed but never validated, so an empty folder is accepted and saved.
            GoogleDriveSetting.Folder = GoogleDriveSetting.Folder?.Trim();
        }

        /// <summary>
        /// Checks username first, then password; only the first missing field is reported.
        /// </summary>
        private bool ValidateGoogleDriveSettings()
        {
            if (string.IsNullOrEmpty(GoogleDriveSetting.Username))
            {
                UIManager.ShowPopupAlert(Resources.UsernameHeader, Resources.UsernameMessage);
                return false;
            }

            if (string.IsNullOrEmpty(GoogleDriveSetting.Password))
            {
                UIManager.ShowPopupAlert(Resources.PasswordHeader, Resources.PasswordMessage);
                return false;
            }
            
            return true;
        }

        private void TrimDropBoxSetting()
        {
            // Same trimming as for Google Drive, with the folder again left unvalidated.
            DropBoxSetting.Username = DropBoxSetting.Username?.Trim();
            DropBoxSetting.Password = DropBoxSetting.Password?.Trim();
            DropBoxSetting.Folder = DropBoxSetting.Folder?.Trim();
        }

        /// <summary>
        /// Same rules as for Google Drive: a username and a password are both required, and the
        /// first missing one is reported.
        /// </summary>
        private bool ValidateDropBoxSettings()
        {
            if (string.IsNullOrEmpty(DropBoxSetting.Username))
            {
                UIManager.ShowPopupAlert(Resources.UsernameHeader, Resources.UsernameMessage);
                return false;
            }

            if (string.IsNullOrEmpty(DropBoxSetting.Password))
            {
                UIManager.ShowPopupAlert(Resources.PasswordHeader, Resources.PasswordMessage);
                return false;
            }

            return true;
        }
        #endregion

    }
}
