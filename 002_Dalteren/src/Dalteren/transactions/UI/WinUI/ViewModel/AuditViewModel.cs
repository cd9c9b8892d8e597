/*
 * Shows an export schedule's log entries in a modal RadWindow, in the reverse of their stored
 * order. It also offers a command that opens a log's file and an OK command that closes the
 * window. Both commands are wired in the constructor. AuditList is rebuilt from the schedule each
 * time it is read.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Collections.Generic;
using ExportService.PRIVERIO;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Controls;
using System.Windows;
using System.Linq;
using System.Diagnostics;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class AuditViewModel : DialogViewModelBase
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(AuditViewModel));
        private RadWindow dialog = null;
        private ExportSchedule m_exportSchedule;

        public AuditViewModel(ExportService.PRIVERIO.ExportSchedule exportSchedule)
        {
            dialog = new RadWindow
            {
                ResizeMode = ResizeMode.NoResize
            };
            m_exportSchedule = exportSchedule;
            OkCommand = new RelayCommand(OnOkCommand);
            OpenFileCommand = new RelayCommand<Log>(OnOpenFolderCommand);
        }

        public ICommand OkCommand { get; set; }
        public ICommand OpenFileCommand { get; set; }

        public List<Log> AuditList
        {
            get
            {
                // ToList makes a copy, so reversing it leaves the schedule's Logs in their
                // original order; for example, stored A, B, C are listed C, B, A.
                List<Log> logs = m_exportSchedule.Logs.ToList();
                logs.Reverse();
                return logs;
            }
        }

        public override void ShowDialog()
        {
            dialog.Header = Resources.Audit;
            // Resizing is disabled, so the window takes its size from the view.
            dialog.SizeToContent = true;
            dialog.Owner = Application.Current.MainWindow;
            var view = new AuditControl();
            view.DataContext = this;
            dialog.Content = view;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void OnOkCommand()
        {
            this.dialog.Close();
        }

        private void OnOpenFolderCommand(Log log)
        {
            try
            {
                // Opens the path with whatever the shell associates with it; any failure, such as
                // a missing file, is shown as a popup and logged instead of propagating.
                Process.Start(log.FilePath);
            }
            catch (System.Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message, null);
                LOG.Error(ex);
            }
        }

    }
}
