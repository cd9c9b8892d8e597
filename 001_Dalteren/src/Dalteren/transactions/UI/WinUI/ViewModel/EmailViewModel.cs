/*
 * Edits the stored SMTP email settings in a modal Telerik RadWindow. The constructor loads the
 * saved setting and wires the Save and Cancel commands. ShowDialog puts an EmailSettingsControl
 * bound to this view model into the window and blocks until the window closes. Save trims the four
 * text fields and checks them in order; the first failed check shows its alert and leaves the
 * window open. Only when every check passes does it persist the setting, confirm with a popup and
 * close. Cancel closes without saving, but edits already bound into EmailSetting stay on that
 * object.
 */
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class EmailViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Created once in the constructor, so Save and Cancel close the same window that
        /// ShowDialog opened.
        /// </summary>
        private RadWindow dialog;
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        private DalteRen.ExternalStore.Settings.EmailSetting m_emailSetting; 
        public DalteRen.ExternalStore.Settings.EmailSetting EmailSetting
        {
            get
            {
                return this.m_emailSetting;
            }
            set
            {
                Set(() => this.EmailSetting, ref this.m_emailSetting, value);
            }
        }

        public EmailViewModel()
        {
            dialog = new RadWindow() { ResizeMode = ResizeMode.NoResize};

            // Falls back to an empty EmailSetting when the store returns null, so the bindings and
            // TrimEmailSetting always have an object to work on.
            m_emailSetting = DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.GetEmailSetting() ?? new DalteRen.ExternalStore.Settings.EmailSetting(); 

            this.SaveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnSaveCommand);
            this.CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnCancelCommand); 
        }

        public override void ShowDialog()
        {
            dialog.Header = Resources.EmailSettings; 
            dialog.Owner = Application.Current.MainWindow; 
            
            EmailSettingsControl control = new EmailSettingsControl(); 
            // The control binds to SaveCommand, CancelCommand and EmailSetting through this data
            // context.
            control.DataContext = this;

            dialog.Content = control;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ((RadWindow)dialog).ShowDialog(); 
        }

        private void OnSaveCommand()
        {
            // Trimming runs before validation so a field of only spaces becomes empty and fails
            // its check; for example, a port of " 587 " becomes "587" and parses.
            this.TrimEmailSetting(); 

            if(!this.ValidateEmailSetting())
            {
                return; 
            }

            // Reached only when all four checks in ValidateEmailSetting pass.
            DalteRen.ExternalStore.Manager.ExternalStoreSettingsManager.SaveEmailSetting(this.EmailSetting); 
            
            UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully, null);
            ((RadWindow)dialog).Close(); 
        }

        private void OnCancelCommand()
        {
            ((RadWindow)dialog).Close(); 
        }

        /// <summary>
        /// The null-conditional calls keep a null field null rather than throwing, and validation
        /// then rejects it.
        /// </summary>
        private void TrimEmailSetting()
        {
            EmailSetting.SMTPServer = EmailSetting.SMTPServer?.Trim();
            EmailSetting.SMTPPort = EmailSetting.SMTPPort?.Trim(); 
            EmailSetting.Username = EmailSetting.Username?.Trim();
            EmailSetting.Password = EmailSetting.Password?.Trim(); 
        }

        /// <summary>
        /// Stops at the first failing field in the order server, port, username, password. The port
        /// only has to parse as an int, so "abc" or "99999999999" (overflow) fails, while "0" or
        /// "-5" passes.
        /// </summary>
        private bool ValidateEmailSetting()
        {
            if(string.IsNullOrEmpty(EmailSetting.SMTPServer))
            {
                UIManager.ShowPopupAlert(Resources.SMTPServerHeader, Resources.SMTPServerMessage, null); 
                return false; 
            }
            
            // The parsed value is discarded; only whether parsing succeeds matters.
            int port; 
            if(string.IsNullOrEmpty(EmailSetting.SMTPPort) || !int.TryParse(EmailSetting.SMTPPort, out port))
            {
                UIManager.ShowPopupAlert(Resources.SMTPPortHeader, Resources.SMTPPortMessage, null); 
                return false;
            }

            if (string.IsNullOrEmpty(EmailSetting.Username))
            {
                UIManager.ShowPopupAlert(Resources.UsernameHeader, Resources.UsernameMessage, null); 
                return false;
            }

            if (string.IsNullOrEmpty(EmailSetting.Password))
            {
                UIManager.ShowPopupAlert(Resources.PasswordHeader, Resources.PasswordMessage, null); 
                return false;
            }

            return true; 
        }
    }
}
