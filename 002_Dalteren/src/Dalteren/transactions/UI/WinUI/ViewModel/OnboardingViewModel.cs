/*
 * Collects a name and an email in a modal registration window and stores them. ShowDialog binds a
 * new OnboardingControl to this view model, and its RegisterCommand runs OnRegister. OnRegister
 * validates the fields, marks the view busy and hands RegisterInBackground to RunTaskInBackground.
 * That method marshals SaveRegistration onto the UI thread, which writes both values, starts
 * license validation and closes the window. Because CanClose is false, the window stays open until
 * a save succeeds.
 */
namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    #region Using Directives
    using System;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using Dalteren.Common;
    using Dalteren.transactions.UI.WinUI.Controls;
    using Dalteren.transactions.UI.WinUI.Manager;
    using Dalteren.transactions.UI.WinUI.Properties;
    using Telerik.Windows.Controls;
    #endregion

    #region Onboarding View Model
    public class OnboardingViewModel : DialogViewModelBase
    {
        private RadWindow m_dialog;
        private string m_name;
        private string m_emailId;
        private string m_errorMessage;
        private ICommand m_registerCommand;

        public OnboardingViewModel()
        {
            m_dialog = new RadWindow
            {
                ResizeMode = ResizeMode.NoResize,
                CanClose = false
            };
            RegisterCommand = new RelayCommand(OnRegister);
        }

        public string Name
        {
            get { return m_name; }
            set { Set(() => Name, ref m_name, value); }
        }

        public string EmailId
        {
            get { return m_emailId; }
            set { Set(() => EmailId, ref m_emailId, value); }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set { Set(() => ErrorMessage, ref m_errorMessage, value); }
        }

        public ICommand RegisterCommand
        {
            get { return m_registerCommand; }
            set { m_registerCommand = value; }
        }

        public override void ShowDialog()
        {
            m_dialog.Header = Resources.Registration;
            m_dialog.Owner = Application.Current.MainWindow;
            var control = new OnboardingControl();
            control.DataContext = this;
            m_dialog.Content = control;
            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        private void OnRegister()
        {
            if (!Validate())
            {
                return;
            }

            ShowBusy = true;
            RunTaskInBackground(RegisterInBackground, null);
        }

        /// <summary>
        /// Checks the name, then whether an email is present, then the email pattern, and stops at
        /// the first failure after setting ErrorMessage. With both fields blank, only the name
        /// message shows. A pass sets ErrorMessage to string.Empty, which clears any earlier
        /// message from the view.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrWhiteSpace(m_name))
            {
                ErrorMessage = "";
                return false;
            }

            if (string.IsNullOrWhiteSpace(m_emailId))
            {
                ErrorMessage = "";
                return false;
            }

            if (!Regex.IsMatch(m_emailId, "", RegexOptions.IgnoreCase))
            {
                ErrorMessage = "";
                return false;
            }

            ErrorMessage = string.Empty;
            return true;
        }

        private void RegisterInBackground()
        {
            // Dispatcher.Invoke is synchronous, so this background thread waits until
            // SaveRegistration returns on the UI thread, where the window and popups are touched.
            // ShowBusy is cleared only after that.
            Application.Current.Dispatcher.Invoke(new Action(SaveRegistration));
            ShowBusy = false;
        }

        private void SaveRegistration()
        {
            try
            {
                ServiceFactory.SettingsService.SetProperty("", m_name);
                ServiceFactory.SettingsService.SetProperty("", m_emailId);
                // License validation starts on a background task and is not awaited, so the
                // success popup and closing the window do not wait for it.
                AsyncManager.RunTaskBackground(() => ServiceFactory.LicenseService.ValidateLicense());
                UIManager.ShowPopupAlert(Resources.Success, Resources.RegistrationCompleted, null);
                m_dialog.Close();
            }
            catch
            {
                // A failure before Close leaves the window open, so the user can correct the
                // fields and register again.
                UIManager.ShowPopupAlert(Resources.Error, Resources.RegistrationFailed, null);
            }
        }
    } 
    #endregion
}
