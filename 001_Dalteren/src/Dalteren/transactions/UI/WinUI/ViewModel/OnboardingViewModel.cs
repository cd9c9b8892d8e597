/*
 * Collects a name and email address in a modal Telerik window and saves them as settings before
 * starting a license check. ShowDialog hosts an OnboardingControl bound to this view model over
 * the main window. RegisterCommand runs Validate on the caller's thread. Only on success does it
 * set ShowBusy and hand ValidateLicense to RunTaskInBackground, which marshals the save back onto
 * the UI dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using System.Text.RegularExpressions;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class OnboardingViewModel : DialogViewModelBase
    {
        private RadWindow m_dialog;
        private string m_name;
        private string m_emailId;
        private string m_errorMessage;

        public OnboardingViewModel()
        {
            var dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;
            // With closing off, the window leaves only through m_dialog.Close() after a successful
            // save.
            dialog.CanClose = false;
            m_dialog = dialog;

            RegisterCommand = new RelayCommand(OnRegister);
        }

        public string Name
        {
            get { return m_name; }
            set { Set( () => Name, ref m_name, value ); }
        }

        public string EmailId
        {
            get { return m_emailId; }
            set { Set( () => EmailId, ref m_emailId, value ); }
        }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set { Set( () => ErrorMessage, ref m_errorMessage, value ); }
        }

        public ICommand RegisterCommand { get; set; }

        public override void ShowDialog()
        {
            m_dialog.Header   = Resources.Registration;
            m_dialog.Owner    = Application.Current.MainWindow;
            m_dialog.Content  = new OnboardingControl { DataContext = this };
            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        private void OnRegister()
        {
            if( !Validate() )
            {
                return;
            }

            ShowBusy = true;
            RunTaskInBackground( ValidateLicense );
        }

        private bool Validate()
        {
            // Checks run in order and the first failure sets ErrorMessage and stops; a Name of
            // only spaces fails here.
            if( string.IsNullOrWhiteSpace( m_name ) )
            {
                ErrorMessage = "Please provide valid Name";
                return false;
            }

            if( string.IsNullOrWhiteSpace( m_emailId ) )
            {
                ErrorMessage = "Please provide valid Email Id";
                return false;
            }

            if( !Regex.IsMatch( m_emailId, @"[a-zA-Z0-9._%-]+@[a-zA-Z0-9.-]+\.[a-z]{2,4}", RegexOptions.IgnoreCase ) )
            {
                ErrorMessage = "Please provide valid Email Id";
                return false;
            }

            // Clears an error left from an earlier failed attempt.
            ErrorMessage = string.Empty;
            return true;
        }

        private void ValidateLicense()
        {
            // Invoke waits for the handler to return, so ShowBusy is cleared only after the save,
            // alert and close.
            Application.Current.Dispatcher.Invoke( new Action( ValidateOnboardingLicenseHandler ) );
            ShowBusy = false;
        }

        private void ValidateOnboardingLicenseHandler()
        {
            try
            {
                ServiceFactory.SettingsService.SetProperty( "onboardingname", m_name );
                ServiceFactory.SettingsService.SetProperty( "onboardingemailid", m_emailId );
                // Queued without waiting, so the success alert follows at once and an error inside
                // that task does not reach the catch below.
                AsyncManager.RunTaskBackground( () => ServiceFactory.LicenseService.ValidateLicense() );
                UIManager.ShowPopupAlert( Resources.Success, Resources.RegistrationCompleted );
                m_dialog.Close();
            }
            catch
            {
                UIManager.ShowPopupAlert( Resources.Error, Resources.RegistrationFailed );
            }
        }
    }
}
