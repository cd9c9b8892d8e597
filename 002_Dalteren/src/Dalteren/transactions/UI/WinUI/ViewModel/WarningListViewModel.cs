/*
 * Shows a list of ErrorMessage items in a modal, non-resizable RadWindow. The constructor builds
 * the window and the OK command, ShowDialog places a WarningListControl bound to this view model
 * inside it, and OK closes the window.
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
    class WarningListViewModel : DialogViewModelBase
    {
        private readonly SystemLogger logger;
        private RadWindow dialog;

        public WarningListViewModel(List<ErrorMessage> warningList)
        {
            this.logger = SystemLogger.getLogger(typeof(WarningListViewModel));
            // A single window is created per view model and reused by ShowDialog.
            dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;
            this.WarningList = warningList;
            this.OKCommand = new RelayCommand(OnOKCommand);
        }

        private List<ErrorMessage> m_warningList;
        public List<ErrorMessage> WarningList
        {
            get { return m_warningList; }
            set
            {
                Set(() => WarningList, ref m_warningList, value);
            }
        }

        private ICommand okCommand;

        public ICommand OKCommand
        {
            get { return okCommand; }
            set { okCommand = value; }
        }

        public override void ShowDialog()
        {
            dialog.Header = Resources.Warning;
            WarningListControl warningListControl = new WarningListControl();
            // Owner must be set for CenterOwner to centre the dialog over the main window.
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            warningListControl.DataContext = this;
            dialog.Content = warningListControl;
            // Modal, so this call blocks until OKCommand or the window's own close button shuts
            // the window.
            dialog.ShowDialog();
        }

        private void OnOKCommand()
        {
            dialog.Close();
        }
    }
}
