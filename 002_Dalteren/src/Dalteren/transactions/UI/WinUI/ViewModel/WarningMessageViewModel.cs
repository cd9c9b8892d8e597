/*
 * Displays a list of PRIVERIOEntity warning rows in a modal RadWindow centred on the main window.
 * The constructor creates the window and the ShowLineCommand, and ShowDialog fills the window with
 * a WarningMessageControl bound to this view model. The control calls ShowLineCommand with a row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Properties;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Modal warning log; choosing a line records it in SelectedPRIVERIOEntity and closes the dialog, so
    /// callers read the selection after ShowDialog returns.
    /// </summary>
    public class WarningMessageViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Created once in the constructor, so every ShowDialog call on this view model uses the
        /// same window.
        /// </summary>
        private RadWindow dialog;

        public WarningMessageViewModel(List<PRIVERIOEntity> warningMessageData)
        {
            dialog = new RadWindow();
            this.WarningMessageData = warningMessageData;
            // The generic RelayCommand passes the command parameter from the control, typed as
            // PRIVERIOEntity, to the handler.
            ShowLineCommand = new RelayCommand<PRIVERIOEntity>(OnShowLineCommand);
        }

        private List<PRIVERIOEntity> warningMessageData;
        /// <summary>
        /// The setter raises no PropertyChanged, so replacing the list after the control is bound
        /// does not refresh the view.
        /// </summary>
        public List<PRIVERIOEntity> WarningMessageData
        {
            get { return warningMessageData; }
            set { warningMessageData = value; }
        }

        private ICommand showLineCommand;
        public ICommand ShowLineCommand
        {
            get { return showLineCommand; }
            set { showLineCommand = value; }
        }

        private PRIVERIOEntity m_selectedPRIVERIOEntity;

        public PRIVERIOEntity SelectedPRIVERIOEntity
        {
            get { return m_selectedPRIVERIOEntity; }
            // Set raises PropertyChanged only when the new value differs from the stored one.
            set { Set(() => SelectedPRIVERIOEntity, ref m_selectedPRIVERIOEntity, value); }
        }

        public override void ShowDialog()
        {
            dialog.Header = Resources.WarningLog;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Owner is needed for CenterOwner to centre over the main window.
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            WarningMessageControl warningMessageControl = new WarningMessageControl();
            warningMessageControl.DataContext = this;
            dialog.Content = warningMessageControl;
            dialog.ShowDialog();
        }

        /// <summary>
        /// SelectedPRIVERIOEntity stays null when the dialog is closed without choosing a line.
        /// </summary>
        private void OnShowLineCommand(PRIVERIOEntity entity)
        {
            // Stored before Close, so the value is already set when the blocking ShowDialog call
            // returns.
            SelectedPRIVERIOEntity = entity;
            dialog.Close();
        }
    }
}
