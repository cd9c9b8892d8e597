/*
 * Shows a schedule's import log entries in a fixed-size modal Telerik window, with this view model
 * bound as the data context of an ImportAuditControl. The constructor creates the window and the
 * three commands, and ShowDialog must then be called to fill and open it. From a log entry the
 * user can open its file, or jump to the Import page with that entry's job history loaded, which
 * closes the dialog first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using DalteRen.ImportService.Manager;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Properties;
using ImportService.PRIVERIO;
using ImportService;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ImportAuditViewModel : DialogViewModelBase
    {
        static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportAuditViewModel));

        private RadWindow dialog;

        private ImportSchedule m_importSchedule;

        public ICommand OkCommand { get; set; }

        public ICommand OpenFileCommand { get; set; }

        public ICommand DetailCommand { get; private set; }

        /// <summary>
        /// Builds a fresh copy of the schedule's Logs on each get and reverses it, so entries are
        /// shown in the opposite order to how they are stored. The automation screen opens this
        /// dialog only when Logs is non-null and non-empty.
        /// </summary>
        public List<ImportService.PRIVERIO.Log> AuditList
        {
            get
            {
                var list = m_importSchedule.Logs.ToList();
                list.Reverse();
                return list;
            }
        }

        public ImportAuditViewModel(ImportSchedule importSchedule)
        {
            // The window is created here rather than in ShowDialog so that OnOkCommand and
            // OnDetail can close it.
            dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;
            m_importSchedule = importSchedule;
            OkCommand = new RelayCommand(OnOkCommand);
            OpenFileCommand = new RelayCommand<ImportService.PRIVERIO.Log>(OnOpenFileCommand);
            DetailCommand = new RelayCommand<ImportService.PRIVERIO.Log>(OnDetail);
        }

        public  override void ShowDialog()
        {
            dialog.Header = Resources.Audit;
            dialog.SizeToContent = true;
            dialog.Owner = Application.Current.MainWindow;
            var control = new ImportAuditControl();
            control.DataContext = this;
            dialog.Content = control;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        private void OnOkCommand()
        {
            dialog.Close();
        }

        private void OnOpenFileCommand(ImportService.PRIVERIO.Log log)
        {
            try
            {
                // Hands the path to the shell, which opens it with its associated program. A
                // missing file or bad path is shown to the user and logged rather than thrown.
                Process.Start(log.FilePath);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message, null);
                LOG.Error(ex);
            }
        }

        private void OnDetail(ImportService.PRIVERIO.Log log)
        {
            // If no history exists for the entry's JobId, nothing happens and the dialog stays
            // open.
            History history = ServiceFactory.HistoryManager.Get(log.JobId);
            if (history != null)
            {
                dialog.Close();
                NavigateToPage(NavigationType.Import);

                // Navigation must run before this cast, because the cast expects the main view
                // model's selected page to be the ImportViewModel once the Import page is shown.
                var vm = (ImportViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                // ProcessedCount is set to TotalCount, so the reopened job counts as fully
                // processed. For example, a history with 10 rows yields ProcessedCount 10,
                // whatever its success and error counts are.
                vm.FileImportGridManager.Job = new ImportJob() { JobId = history.JobId, TotalCount = history.TotalCount, SuccessCount = history.SuccessCount, ErrorCount = history.ErrorCount, ProcessedCount = history.TotalCount };
                vm.InitializeAll(history, JobHistoryType.File);
            }
        }
    }
}
