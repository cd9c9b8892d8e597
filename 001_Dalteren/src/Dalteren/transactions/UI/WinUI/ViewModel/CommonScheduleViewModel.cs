/*
 * Base view model for a schedule dialog. It owns a non-resizable RadWindow and bindable error and
 * frequency strings, which raise change notifications through Set. Only CancelCommand is wired
 * here, and it closes that window. QuickbookAccount opens a session on demand and reports the
 * connected company file's name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public abstract class CommonScheduleViewModel : DialogViewModelBase
    {
        #region field
        protected RadWindow m_dialog;
        protected System.Boolean m_isCreate;
        protected System.String m_frequencyValue;
        protected System.String m_errorMessage;
        #endregion

        #region constructor
        public CommonScheduleViewModel()
        {
            m_dialog = new RadWindow { ResizeMode = ResizeMode.NoResize };
            // Save, Browse and FrequencySelected stay null unless a subclass assigns them.
            CancelCommand = new RelayCommand(OnCancelCommand);
        }
        #endregion

        #region property
        public ICommand CancelCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand BrowseCommand { get; set; }
        public ICommand FrequencySelectedCommand { get; set; }

        public System.String ErrorMessage
        {
            get
            {
                return m_errorMessage;
            }

            set
            {
                Set(() => ErrorMessage, ref m_errorMessage, value);
            }
        }

        public System.String FrequencyValue
        {
            get
            {
                return m_frequencyValue;
            }

            set
            {
                Set(() => FrequencyValue, ref m_frequencyValue, value);
            }
        }

        /// <summary>
        /// m_isCreate defaults to false, so this reads true until a subclass sets creation mode.
        /// </summary>
        public System.Boolean IsEditMode
        {
            get
            {
                return !m_isCreate;
            }
        }

        public System.String QuickbookAccount
        {
            get
            {
                // A missing file triggers one connection attempt, and the file is queried again
                // afterwards. If it is still null, the property returns null.
                if (QBService.QBSessionManager.ConnectedCompanyFile() == null)
                {
                    QBService.QBSessionManager.OpenQBConnection();
                }
                var connectedCompanyFile = QBService.QBSessionManager.ConnectedCompanyFile();
                if (connectedCompanyFile == null)
                {
                    return null;
                }
                // This keeps the last path segment up to its first dot. For example,
                // C:\Data\Acme.QBW gives "Acme", and My.Co.QBW gives "My".
                return connectedCompanyFile.Split(Path.DirectorySeparatorChar).Last().Split('.')[0];
            }
        }
        #endregion

        #region method

        private void OnCancelCommand()
        {
            m_dialog.Close();
        }
        #endregion
    }
}
