/*
 * Shows a list of ErrorMessage items in a modal, non-resizable RadWindow. The window holds a
 * WarningListControl whose DataContext is this view model. The window is created in the
 * constructor and filled in ShowDialog, which blocks until OKCommand closes it.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    class WarningListViewModel : DialogViewModelBase
    {
        SystemLogger logger;
        private RadWindow dialog;
        public WarningListViewModel(List<ErrorMessage> warningList)
        {
            logger = SystemLogger.getLogger(typeof(WarningListViewModel));

            // The window is created once here, so ShowDialog and OnOKCommand act on the same
            // instance.
            dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;
            WarningList = warningList;
            OKCommand = new RelayCommand(OnOKCommand);
        }


        private List<ErrorMessage> m_warningList;
        public List<ErrorMessage> WarningList
        {
            get
            {
                return m_warningList;
            }

            set
            {
                Set(() => WarningList, ref m_warningList, value);
            }
        }

        private ICommand m_OKCommand;
        public ICommand OKCommand
        {
            get
            {
                return m_OKCommand;
            }

            set
            {
                
                // Assigned without change notification; the constructor sets it before any binding
                // can read it.
                m_OKCommand = value;
            }
        }


        /// <summary>
        /// Content and owner are set just before showing. The dialog is centred on the
        /// application's main window, and the call returns only after it closes.
        /// </summary>
        public override void ShowDialog()
        {
            dialog.Header = Resources.Warning;
            var warningListControl = new WarningListControl();
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            warningListControl.DataContext = this;
            dialog.Content = warningListControl;
            dialog.ShowDialog();
        }
        private void OnOKCommand()
        {
            dialog.Close();
        }
    }
}
