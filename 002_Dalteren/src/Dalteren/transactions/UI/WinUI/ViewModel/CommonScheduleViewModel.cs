/*
 * Holds the shared state for schedule dialogs. It creates a non-resizable RadWindow, wires cancel
 * to close it, and exposes bindable error and frequency text. Save, browse and frequency-selection
 * commands stay null until a subclass assigns them. The account name is rebuilt from the connected
 * company file on every read.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public abstract class CommonScheduleViewModel : DialogViewModelBase
    {
        #region Fields

        protected RadWindow m_dialog;
        /// <summary>
        /// IsEditMode is the negation of this flag, so an instance that never sets it to true
        /// reports edit mode.
        /// </summary>
        protected bool m_isCreate;
        protected string m_frequencyValue;
        protected string m_errorMessage;

        #endregion

        #region Constructors

        public CommonScheduleViewModel()
        {
            m_dialog = new RadWindow { ResizeMode = ResizeMode.NoResize };

            //This command will cancel and close the Dialog.
            CancelCommand = new RelayCommand(OnCancelCommand);
        }

        #endregion

        #region Properties

        public ICommand CancelCommand { get; set; }
        
        public ICommand SaveCommand { get; set; }

        public ICommand BrowseCommand { get; set; }

        public ICommand FrequencySelectedCommand { get; set; }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            // MvvmLight's Set raises PropertyChanged only when the value actually changes.
            set { Set(() => ErrorMessage, ref m_errorMessage, value); }
        }

        public string FrequencyValue
        {
            get { return m_frequencyValue; }
            set { Set(() => FrequencyValue, ref m_frequencyValue, value); }
        }

        public bool IsEditMode { get { return !m_isCreate; } }

        public string QuickbookAccount
        {
            get
            {
                // Each read may open a connection when none is present.
                if (QBService.QBSessionManager.ConnectedCompanyFile() == null)
                    QBService.QBSessionManager.OpenQBConnection();

                string companyFile = QBService.QBSessionManager.ConnectedCompanyFile();
                // Takes the file name's text before its first dot, so "C:\Books\Shop.Main.QBW"
                // yields "Shop".
                return companyFile == null ? null : companyFile.Split(System.IO.Path.DirectorySeparatorChar).Last().Split('.')[0];
            }
        }

        #endregion

        #region Methods

        private void OnCancelCommand()
        {
            m_dialog.Close();
        }

        #endregion
    }
}
