/*
 * Shows one import schedule's log entries in a modal Telerik window, and lets the user open a
 * log's file or jump to the import page with that log's job loaded. The constructor stores the
 * schedule and wires three commands. ShowDialog builds the window with this view model as its
 * content's data context. The OK and detail handlers close that same window instance, which is
 * kept in a field. AuditList is rebuilt from the schedule's logs on every read.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using Dalteren.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using ImportService;
using CommonServiceLocator;
using System.Linq;
using DalteRenImport = DalteRen.ImportService.Manager.ImportScheduleManager;
using PRIVERIOImportSchedule = ImportService.PRIVERIO.ImportSchedule;
using PRIVERIOLog = ImportService.PRIVERIO.Log;
using System.Windows.Input;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ImportAuditViewModel : DialogViewModelBase
    {
        private static Dalteren.Common.SystemLogger LOG = Dalteren.Common.SystemLogger.getLogger(typeof(ImportAuditViewModel));

        /// <summary>
        /// The window is created once per view model and kept so the command handlers can close the
        /// dialog that ShowDialog opened.
        /// </summary>
        RadWindow dialog = new RadWindow() { ResizeMode = ResizeMode.NoResize };

        PRIVERIOImportSchedule m_importSchedule;
        public ICommand OkCommand { get; set; }
        public ICommand OpenFileCommand { get; set; }
        public ICommand DetailCommand { get; private set; }

        public System.Collections.Generic.List<PRIVERIOLog> AuditList
        {
            get
            {
                // ToList copies the logs, so Reverse reorders only the copy and not the schedule's
                // collection; for example, logs A, B, C are returned as C, B, A.
                System.Collections.Generic.List<PRIVERIOLog> list = m_importSchedule.Logs.ToList();
                list.Reverse();
                return list;
            }
        }

        public ImportAuditViewModel(PRIVERIOImportSchedule importSchedule)
        {
            m_importSchedule = importSchedule;

            OkCommand = new RelayCommand(OnOkCommand);
            OpenFileCommand = new RelayCommand<PRIVERIOLog>(OnOpenFileCommand);
            DetailCommand = new RelayCommand<PRIVERIOLog>(OnDetail);
        }

        public override void ShowDialog()
        {
            dialog.Header = Resources.Audit;
            dialog.SizeToContent = true;
            dialog.Owner = Application.Current.MainWindow;

            ImportAuditControl control = new ImportAuditControl();
            control.DataContext = this;
            dialog.Content = control;

            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void OnOkCommand()
        {
            dialog.Close();
        }

        private void OnOpenFileCommand(PRIVERIOLog log)
        {
            try
            {
                // A missing file or bad path makes Process.Start throw; the error is shown in a
                // popup and logged instead of escaping the command.
                System.Diagnostics.Process.Start(log.FilePath);
            }
            catch (System.Exception ex)
            {
                Dalteren.transactions.UI.WinUI.Manager.UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }

        private void OnDetail(PRIVERIOLog log)
        {
            // If no history exists for the log's job, nothing happens and the audit window stays
            // open.
            var history = ServiceFactory.HistoryManager.Get(log.JobId);
            if (history != null)
            {
                dialog.Close();
                NavigateToPage(NavigationType.Import);
                // The cast requires that navigating to the import page left an ImportViewModel as
                // the main view model's selected view model; any other type throws
                // InvalidCastException.
                ImportViewModel vm = (ImportViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                ImportJob job = new ImportJob();
                job.JobId = history.JobId;
                job.TotalCount = history.TotalCount;
                job.SuccessCount = history.SuccessCount;
                job.ErrorCount = history.ErrorCount;
                // ProcessedCount is taken from the total, so a job with 10 total, 7 successes and
                // 3 errors gets 10 processed.
                job.ProcessedCount = history.TotalCount;
                vm.FileImportGridManager.Job = job;
                vm.InitializeAll(history, 2);
            }
        }
    }
}
