/*
 * Lists PRIVERIOEntity items in a modal RadWindow whose content is a WarningMessageControl bound
 * to this view model. ShowLineCommand carries the chosen entity. After ShowDialog returns, the
 * caller can read SelectedPRIVERIOEntity, which is left unchanged if the window is closed without
 * a pick.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Modal dialog listing warning entities; picking one records it in SelectedPRIVERIOEntity and
    /// closes the dialog.
    /// </summary>
    public class WarningMessageViewModel:DialogViewModelBase
    {
        private RadWindow dialog;
        public WarningMessageViewModel(List<PRIVERIOEntity> warningMessageData)
        {
            // Created once so ShowDialog and OnShowLineCommand work on the same window.
            dialog = new RadWindow();
            WarningMessageData = warningMessageData;
            ShowLineCommand = new RelayCommand<PRIVERIOEntity>(OnShowLineCommand);
        }


        /// <summary>
        /// Plain auto-property with no change notification, so assigning a new list after the
        /// control is bound does not refresh the view.
        /// </summary>
        public List<PRIVERIOEntity> WarningMessageData
        {
            get;
            set;
        }

        private ICommand m_ShowLineCommand;
        public ICommand ShowLineCommand
        {
            get
            {
                return m_ShowLineCommand;
            }

            set
            {
                m_ShowLineCommand = value;
            }
        }

        

        private PRIVERIOEntity m_selectedPRIVERIOEntity;

        public PRIVERIOEntity SelectedPRIVERIOEntity
        {
            get
            {
                return m_selectedPRIVERIOEntity;
            }

            set
            {
                // Set raises PropertyChanged only when the new value differs from the current one.
                Set(() => SelectedPRIVERIOEntity, ref m_selectedPRIVERIOEntity, value);
            }
        }

        /// <summary>
        /// Blocks until the window closes; the dialog is centred on the application's main window.
        /// </summary>
        public override void ShowDialog()
        {
            dialog.Header = Resources.WarningLog;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.Owner = Application.Current.MainWindow;
            var warningMessageControl = new WarningMessageControl();
            warningMessageControl.DataContext = this;
            dialog.Content = warningMessageControl;
            dialog.ShowDialog();
        }

        /// <summary>
        /// The selection is stored before Close, so it is already in place when ShowDialog returns
        /// to the caller.
        /// </summary>
        private void OnShowLineCommand(PRIVERIOEntity entity)
        {
            SelectedPRIVERIOEntity = entity;
            dialog.Close();
        }
    }
}
