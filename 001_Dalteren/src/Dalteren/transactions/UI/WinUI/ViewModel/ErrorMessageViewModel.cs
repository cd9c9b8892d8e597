/*
 * Shows a list of PRIVERIOEntity error entries in a modal RadWindow that hosts an
 * ErrorMessageControl bound to this view model. ShowLineCommand stores the entry passed as its
 * parameter and closes the window, which ends the blocking ShowDialog call. If the window is
 * closed any other way, SelectedPRIVERIOEntity keeps its earlier value, which is null unless
 * something set it.
 */
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Lists error entries; the caller reads SelectedPRIVERIOEntity after ShowDialog returns to learn
    /// which entry was picked.
    /// </summary>
    public class ErrorMessageViewModel : DialogViewModelBase
    {
        private RadWindow dialog;
        public ICommand ShowLineCommand { get; set; }

        /// <summary>
        /// Holds the list reference passed to the constructor, so the caller's list and this one
        /// are the same object.
        /// </summary>
        public List<PRIVERIOEntity> ErrorMessageData { get; set; }

        private PRIVERIOEntity m_selectedPRIVERIOEntity;
        public PRIVERIOEntity SelectedPRIVERIOEntity
        {
            get
            {
                return this.m_selectedPRIVERIOEntity;
            }
            set
            {
                Set(() => this.SelectedPRIVERIOEntity, ref this.m_selectedPRIVERIOEntity, value);
            }
        }

        public ErrorMessageViewModel(List<PRIVERIOEntity> errorMessageData)
        {
            dialog = new RadWindow();
            this.ErrorMessageData = errorMessageData;

            // The generic RelayCommand hands the command parameter, the entry the user chose, to
            // OnShowLineCommand.
            this.ShowLineCommand = new GalaSoft.MvvmLight.Command.RelayCommand<PRIVERIOEntity>(OnShowLineCommand);
        }

        public override void ShowDialog()
        {
            dialog.Header = Resources.ErrorLog;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner; 
            dialog.Owner = Application.Current.MainWindow;

            ErrorMessageControl control = new ErrorMessageControl(); 
            control.DataContext = this; 

            dialog.Content = control;
            ((RadWindow)dialog).ShowDialog();      
        }

        private void OnShowLineCommand(PRIVERIOEntity entity)
        {
            // Set before Close so the choice is already stored when ShowDialog returns to the
            // caller.
            this.SelectedPRIVERIOEntity = entity;

            ((RadWindow)dialog).Close(); 
        }
    }
}
