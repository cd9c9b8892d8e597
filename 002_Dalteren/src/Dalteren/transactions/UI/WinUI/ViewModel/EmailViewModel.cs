/*
 * Edits the stored email (SMTP) settings in a modal window. The constructor loads the saved
 * setting, or a blank one if none exists; ShowDialog hosts an EmailSettingsControl bound to this
 * instance. Save trims the four text fields, checks them in order, and stores the setting and
 * closes only when every check passes; otherwise one alert is shown and the window stays open for
 * correction. Cancel closes without storing, though fields edited through bindings remain changed
 * on this in-memory setting.
 */
namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Controls;
    using GalaSoft.MvvmLight.Command;
    using Manager;
    using Properties;
    using Telerik.Windows.Controls;
    using DalteRen.ExternalStore.Manager;
    using DalteRen.ExternalStore.Settings;

    public class EmailViewModel : DialogViewModelBase
    {
        #region Private Fields

        private RadWindow dialog;
        private EmailSetting m_emailSetting;

        #endregion

        /// <summary>
        /// Initialize the instance of EmailViewModel class.
        /// </summary>
        public EmailViewModel()
        {
            this.dialog = new RadWindow
            {
                ResizeMode = ResizeMode.NoResize
            };
            // A null result becomes an empty setting, so the bindings, TrimEmailSetting and
            // ValidateEmailSetting never dereference a null EmailSetting.
            m_emailSetting = ExternalStoreSettingsManager.GetEmailSetting() ?? new EmailSetting();
            this.SaveCommand = new RelayCommand(this.OnSaveCommand);
            this.CancelCommand = new RelayCommand(this.OnCancelCommand);
        }
        #region Public Properties

        /// <summary>
        /// Gets or sets the save command.
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; set; }        
        public EmailSetting EmailSetting
        {
            get
            {                
                return m_emailSetting;                
            }
            set
            {
                // MvvmLight's Set raises PropertyChanged only when the new value differs from the
                // current one.
                Set(() => this.EmailSetting, ref m_emailSetting, value);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Show dialog.
        /// </summary>
        public override void ShowDialog()
        {
            this.dialog.Header = Resources.EmailSettings;
            // Making the main window the owner lets CenterOwner below center the dialog over it.
            this.dialog.Owner = System.Windows.Application.Current.MainWindow;
            var control = new EmailSettingsControl();
            // Binding to this instance exposes SaveCommand, CancelCommand and EmailSetting to the
            // control.
            control.DataContext = this;
            this.dialog.Content = control;
            this.dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Blocks until a command or the user closes the window.
            this.dialog.ShowDialog();
        }

        #endregion

        #region Private Methods

        private void OnSaveCommand()
        {            
            // Trimming writes back into the setting before validation, so whitespace-only values
            // become empty and fail; for example, a port of " 587 " becomes "587" and parses. Null
            // fields stay null.
            TrimEmailSetting();
            if (this.ValidateEmailSetting())
            {
                ExternalStoreSettingsManager.SaveEmailSetting(this.EmailSetting);
                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
                this.dialog.Close();
            }
        }

        private void OnCancelCommand()
        {
            this.dialog.Close();
        }

        private void TrimEmailSetting()
        {
            this.EmailSetting.SMTPServer = this.EmailSetting.SMTPServer?.Trim();
            this.EmailSetting.SMTPPort = this.EmailSetting.SMTPPort?.Trim();
            this.EmailSetting.Username = this.EmailSetting.Username?.Trim();
            this.EmailSetting.Password = this.EmailSetting.Password?.Trim();
        }

        /// <summary>
        /// Returns at the first failing check (server, port, username, password), so each save
        /// attempt shows at most one alert.
        /// </summary>
        private  bool ValidateEmailSetting()
        {
            if (string.IsNullOrEmpty(this.EmailSetting.SMTPServer))
            {
                UIManager.ShowPopupAlert(Resources.SMTPServerHeader, Resources.SMTPServerMessage);
                return false;
            }

            // Any text that parses as an int passes, including "0" or "-1"; "abc", or
            // "99999999999", which overflows int, fails.
            if (string.IsNullOrEmpty(this.EmailSetting.SMTPPort) || !int.TryParse(this.EmailSetting.SMTPPort, out _ ) )
            {
                UIManager.ShowPopupAlert(Resources.SMTPPortHeader, Resources.SMTPPortMessage);
                return false;
            }

            if (string.IsNullOrEmpty(this.EmailSetting.Username))
            {
                UIManager.ShowPopupAlert(Resources.UsernameHeader, Resources.UsernameMessage);
                return false;
            }

            if (string.IsNullOrEmpty(this.EmailSetting.Password))
            {
                UIManager.ShowPopupAlert(Resources.PasswordHeader, Resources.PasswordMessage);
                return false;
            }

            return true;
        }

        #endregion

    }
}
