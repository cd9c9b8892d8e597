/*
 * Runs a modal yes/no confirmation, with an optional third choice, inside a Telerik RadWindow
 * centred on the application's main window. The caller sets the texts and, if wanted,
 * ThirdOptionVisibility, then calls ShowDialog. ShowDialog binds a new UserConfirmationControl to
 * this view model and blocks until a command handler closes the window. Afterwards the caller
 * reads CanContinue and ThirdOptionSelected to learn which button was chosen.
 */
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class UserConfirmationViewModel : DialogViewModelBase
    {
        #region RadWindow Dialog
        /// <summary>
        /// One RadWindow is created with the view model and reused by every ShowDialog call, and
        /// the command handlers close this same window.
        /// </summary>
        RadWindow dialog = new RadWindow() { ResizeMode = ResizeMode.NoResize };
        #endregion

        #region Binding properties
        string m_message;
        string m_header;
        string m_OKText;
        string m_cancelText;
        string m_thirdOptionText;
        bool m_thirdOptionSelected;
        #endregion

        public UserConfirmationViewModel()
        {
            // Starts Collapsed, so a caller sets it to Visible before ShowDialog to offer the
            // third choice.
            ThirdOptionVisibility = Visibility.Collapsed;

            OKCommand = new RelayCommand(OnOKCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
            ThirdOptionCommand = new RelayCommand(OnThirdOptionCommand);
        }

        /// <summary>
        /// Read by the caller after ShowDialog returns: OK sets it to true and Cancel sets it to
        /// false.
        /// </summary>
        public bool CanContinue { get; set; }

        #region Commands
        public System.Windows.Input.ICommand OKCommand { get; set; }
        public System.Windows.Input.ICommand CancelCommand { get; set; }
        public System.Windows.Input.ICommand ThirdOptionCommand { get; set; }
        #endregion

        #region Binding Properties
        public string Message
        {
            get { return m_message; }
            set { Set(() => Message, ref m_message, value); }
        }
        public string Header
        {
            get { return m_header; }
            set { Set(() => Header, ref m_header, value); }
        }
        
        public string OKText
        {
            get { return m_OKText; }
            set { Set(() => OKText, ref m_OKText, value); }
        }
        public string CancelText
        {
            get { return m_cancelText; }
            set { Set(() => CancelText, ref m_cancelText, value); }
        }
        public string ThirdOptionText
        {
            get { return m_thirdOptionText; }
            set { Set(() => ThirdOptionText, ref m_thirdOptionText, value); }
        }
        private Visibility m_thirdOptionVisibility;
        public Visibility ThirdOptionVisibility
        {
            get { return m_thirdOptionVisibility; }
            set { Set(() => ThirdOptionVisibility, ref m_thirdOptionVisibility, value); }
        }
        public bool ThirdOptionSelected
        {
            get { return m_thirdOptionSelected; }
            set { Set(() => ThirdOptionSelected, ref m_thirdOptionSelected, value); }
        }
        #endregion
        
        public override void ShowDialog()
        {
            UserConfirmationControl control = new UserConfirmationControl();

            dialog.Owner = Application.Current.MainWindow;
            // Cleared before each showing so a third-option choice from an earlier showing does
            // not carry over.
            ThirdOptionSelected = false;
            // Header is copied once here, so changing Header while the window is open does not
            // change the window title.
            dialog.Header = Header;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            control.DataContext = this;
            dialog.Content = control;
            // Blocks until OnOKCommand, OnCancelCommand or OnThirdOptionCommand closes the window.
            dialog.ShowDialog();
        }

        private void OnCancelCommand()
        {
            CanContinue = false;
            dialog.Close();
        }

        private void OnOKCommand()
        {
            CanContinue = true;
            dialog.Close();
        }

        private void OnThirdOptionCommand()
        {
            // Writes the field directly, so no property change notification is raised; callers
            // read ThirdOptionSelected after ShowDialog returns.
            m_thirdOptionSelected = true;
            dialog.Close();
        }
    }
}
