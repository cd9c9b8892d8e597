namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using Controls;
    using GalaSoft.MvvmLight.Command;
    using Mapping;
    using Properties;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Lists the failed lines; after the modal window closes, SelectedPRIVERIOEntity holds the line the
    /// user picked, or stays null if none was picked.
    /// </summary>
    public class ErrorMessageViewModel : DialogViewModelBase
    {
        #region Private Fields

        private RadWindow dialog;
        private PRIVERIOEntity m_selectedPRIVERIOEntity;

        #endregion

        #region Public Constructor

        /// <summary>
        /// Initialize the instance of ErrorMessageViewModel class.
        /// </summary>
        public ErrorMessageViewModel(List<PRIVERIOEntity> errorMessageData)
        {
            this.dialog = new RadWindow();
            ErrorMessageData = errorMessageData;
            // The command receives the clicked line as its parameter instead of reading the
            // current list selection.
            this.ShowLineCommand = new RelayCommand<PRIVERIOEntity>(this.OnShowLineCommand);            
        }

        #endregion

        #region Public Properties
        public List<PRIVERIOEntity> ErrorMessageData { get; set; }

        public ICommand ShowLineCommand { get; set; }

        public PRIVERIOEntity SelectedPRIVERIOEntity
        {
            get
            {
                return m_selectedPRIVERIOEntity;
            }
            set
            {
                Set(() => this.SelectedPRIVERIOEntity, ref m_selectedPRIVERIOEntity, value);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Show dialog.
        /// </summary>
        public override void ShowDialog()
        {
            this.dialog.Header = Resources.ErrorLog;           
            this.dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.dialog.Owner = System.Windows.Application.Current.MainWindow;
            var control = new ErrorMessageControl();
            control.DataContext = this;
            this.dialog.Content = control;
            // Blocks until closed, so the caller can read SelectedPRIVERIOEntity straight after this
            // returns.
            this.dialog.ShowDialog();
        }

        #endregion

        #region Private Methods

        private void OnShowLineCommand(PRIVERIOEntity entity)
        {         
            // Stored before closing so the choice is already set when ShowDialog returns to the
            // caller.
            this.SelectedPRIVERIOEntity = entity;
            this.dialog.Close();
        }

        #endregion
    }
}
