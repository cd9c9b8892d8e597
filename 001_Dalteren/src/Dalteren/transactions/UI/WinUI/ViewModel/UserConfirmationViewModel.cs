/*
 * View model for a yes/no confirmation dialog with an optional third button. ShowDialog wraps a
 * UserConfirmationControl bound to this instance in a single reused Telerik window. Each button's
 * command records the choice and closes the window, and the caller reads CanContinue or
 * ThirdOptionSelected afterwards.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class UserConfirmationViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Created once in the constructor and reused by every ShowDialog call on this instance.
        /// </summary>
        private Telerik.Windows.Controls.RadWindow dialog;
        private string m_message;
        private string m_header;
        private string m_OKText;
        private string m_cancelText;
        private string m_thirdOptionText;

        private bool m_thirdOptionSelected;
        private Visibility m_thirdOptionVisibility;

        public UserConfirmationViewModel()
        {
            dialog = new Telerik.Windows.Controls.RadWindow();

            dialog.ResizeMode = ResizeMode.NoResize;
            // The third button stays hidden until a caller sets ThirdOptionVisibility to Visible,
            // normally along with ThirdOptionText.
            m_thirdOptionVisibility = Visibility.Collapsed;

            OKCommand = new RelayCommand(OnOKCommand);
            CancelCommand = new RelayCommand(OnCancelCommand);
            ThirdOptionCommand = new RelayCommand(OnThirdOptionCommand);
        }

        /// <summary>
        /// Only the OK and Cancel handlers set this flag, so choosing the third option leaves
        /// whatever value it already held.
        /// </summary>
        public bool CanContinue { get; set; }
        public ICommand OKCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand ThirdOptionCommand { get; set; }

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

        public override void ShowDialog()
        {
            Dalteren.transactions.UI.WinUI.Controls.UserConfirmationControl content = new Dalteren.transactions.UI.WinUI.Controls.UserConfirmationControl();

            dialog.Owner = System.Windows.Application.Current.MainWindow;
            // Reset on each show so a third-option choice from an earlier showing does not carry
            // over.
            ThirdOptionSelected = false;
            // Header is copied only here, so changing it while the window is open does not change
            // the title.
            dialog.Header = Header;
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // Binding the control to this view model lets its buttons reach OKCommand,
            // CancelCommand and ThirdOptionCommand.
            content.DataContext = this;
            dialog.Content = content;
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
            // Assigning the backing field skips the change notification that the
            // ThirdOptionSelected setter raises.
            m_thirdOptionSelected = true;
            dialog.Close();
        }
    }
}
