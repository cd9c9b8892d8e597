/*
 * Loads the operation history records from the history manager on a background task, newest first,
 * numbers them and derives a short file name for each, and exposes commands for the history grid.
 * Either constructor assigns the commands first, then starts the load, then sets the clear button
 * label from the subscription status. The detail command sends a record to the page that matches
 * its action, after a license check. It navigates first and then takes that page's view model from
 * the main view model. Clearing wipes the stored history and reloads the list, and the download
 * command exports the grid as CSV.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Linq;
using TelerikCore = Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System;
using CsvHelper;
using System.IO;
using CommonServiceLocator;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class HistoryPerDay
    {
        public DateTime Date { get; set; }
        public List<History> ActivitiesPerDay { get; set; }
    }
    public class ChartBarValue
    {
        public string DateString { get; set; }
        public double Count { get; set; }
        public string Type { get; set; }
        public DateTime Date { get; set; }
        public System.Windows.Media.Brush Color { get; set; }
    }
    public class DateData
    {
        public List<ChartBarValue> Data { get; set; }
    }
    public class HistoryViewModel : ViewModelBaseEx
    {
        private string allowClear;
        /// <summary>
        /// Holds the label text for the clear button, set by VerifyLicence; the setter raises no
        /// change notification.
        /// </summary>
        public string AllowClear { get { return allowClear; } set { allowClear = value; } }
        public HistoryViewModel()
        {
            AssignCommands();
            LoadData();
            VerifyLicence();
        }
        /// <summary>
        /// Shows only records whose StartTime falls on the same calendar day as the date, ignoring
        /// time of day, so 09:00 and 17:45 on that day both match.
        /// </summary>
        public HistoryViewModel(DateTime date)
        {
            AssignCommands();
            LoadFilteredData(date);
            VerifyLicence();
        }
        /// <summary>
        /// Any status other than Licensed gives the second label.
        /// </summary>
        public void VerifyLicence()
        {
            if (ServiceFactory.LicenseService.GetSubscriptionInfo().Status == LicenseStatus.Licensed)
                AllowClear = "Clear";
            else
                AllowClear = "Clear (Licensed Only)";
        }
        private void AssignCommands()
        {
            DeleteCommand = new RelayCommand<History>(OnDelete);
            DetailCommand = new RelayCommand<History>(OnDetail);
            DownloadCommand = new RelayCommand<object>(OnDownloadCommand);
            OpenFileCommand = new RelayCommand<string>(OnOpenFileCommand);
            ClearCommand = new RelayCommand(OnClear);
        }
        /// <summary>
        /// ShowBusy is set before the task starts and cleared as its last step. Records are sorted
        /// newest first and numbered 1..n in that order. FileName keeps the text after the last
        /// backslash, so "C:\data\in.xlsx" gives "in.xlsx", and a null File leaves it null.
        /// </summary>
        private void LoadData()
        {
            ShowBusy = true;
            RunTaskInBackground(() =>
            {
                OperationLog = new ObservableCollection<History>(ServiceFactory.HistoryManager.GetAll().OrderByDescending(x => x.StartTime));
                int serialNo = 1;
                foreach (var item in OperationLog)
                {
                    item.SerialNO = serialNo++;
                    item.FileName = item.File?.Split('\\').Last();
                }
                // OperationLog is replaced by a new collection and its auto-property does not
                // notify, so the change has to be raised by hand for the grid to rebind.
                RaisePropertyChanged(() => OperationLog);

                ShowBusy = false;
            });
        }
        private void LoadFilteredData(DateTime dateTime)
        {
            ShowBusy = true;
            RunTaskInBackground(() =>
            {
                // Same steps as LoadData, but the Where keeps only records whose StartTime date
                // equals the requested date.
                OperationLog = new ObservableCollection<History>(ServiceFactory.HistoryManager.GetAll().Where(history => history.StartTime.Date == dateTime.Date).OrderByDescending(x => x.StartTime));
                int serialNo = 1;
                foreach (var item in OperationLog)
                {
                    item.SerialNO = serialNo++;
                    item.FileName = item.File?.Split('\\').Last();
                }
                RaisePropertyChanged(() => OperationLog);

                ShowBusy = false;
            });
        }
        public ObservableCollection<History> OperationLog
        {
            get;
            set;
        }
        public ICommand DeleteCommand
        {
            get;
            private set;
        }
        public ICommand DetailCommand
        {
            get;
            private set;
        }

        public ICommand DownloadCommand { get; private set; }
        public ICommand OpenFileCommand { get; private set; }
        public ICommand ClearCommand { get; private set; }

        /// <summary>
        /// Picks a branch by the record's Action. NavigateToPage must run before SelectedViewModel
        /// is read, because the cast expects the page just opened. Migration needs both import and
        /// export to be allowed.
        /// </summary>
        private void OnDetail(History operationHistory)
        {
            if (operationHistory.Action == HistoryAction.IMPORT)
            {
                if (ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                {
                    NavigateToPage(NavigationType.Import);
                    ImportViewModel importViewModel = (ImportViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;

                    // Rebuilds an import job from the stored counts. ProcessedCount is set to
                    // TotalCount so the job appears fully processed, e.g. 50 total with 48 success
                    // and 2 errors shows 50 of 50.
                    var job = new ImportService.ImportJob();
                    job.JobId = operationHistory.JobId;
                    job.TotalCount = operationHistory.TotalCount;
                    job.SuccessCount = operationHistory.SuccessCount;
                    job.ErrorCount = operationHistory.ErrorCount;
                    job.ProcessedCount = operationHistory.TotalCount;
                    importViewModel.FileImportGridManager.Job = job;
                    importViewModel.InitializeAll(operationHistory, 2);
                }
                else
                {
                    ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);
                }
            }
            else if (HistoryAction.UPSSTORE == operationHistory.Action)
            {
                if (ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                {
                    NavigateToPage(NavigationType.UPSStore);
                    UPSStoreViewModel upsStoreViewModel = (UPSStoreViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;

                    var job = new ImportService.ImportJob();
                    job.JobId = operationHistory.JobId;
                    job.TotalCount = operationHistory.TotalCount;
                    job.SuccessCount = operationHistory.SuccessCount;
                    job.ErrorCount = operationHistory.ErrorCount;
                    job.ProcessedCount = operationHistory.TotalCount;
                    upsStoreViewModel.FileImportGridManager.Job = job;
                    upsStoreViewModel.InitializeAll(operationHistory, 1);
                }
                else
                {
                    ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);
                }
            }
            else if (HistoryAction.DELETE == operationHistory.Action)
            {
                if (ExcelTransactionsLicenseManager.IsAllowed(JobType.DELETE))
                {
                    NavigateToPage(NavigationType.Delete);
                    DeleteViewModel selectedViewModel = (DeleteViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    // The stored record is handed to the delete page's own detail handler through
                    // the UI manager's task runner.
                    UIManager.RunTaskInUIBackground(() => selectedViewModel.OnDeleteDetail(operationHistory));
                }
                else
                {
                    ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);
                }
            }
            else if (HistoryAction.MIGRATION == operationHistory.Action)
            {
                if (ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT) && ExcelTransactionsLicenseManager.IsAllowed(JobType.EXPORT))
                {
                    NavigateToPage(NavigationType.MigrationDesktop);
                    MigrationViewModel selectedViewModel = (MigrationViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    UIManager.RunTaskInUIBackground(() => selectedViewModel.OnDetail(operationHistory));
                }
                else
                {
                    ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);
                }
            }
            else
            {
                ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);
            }
        }

        /// <summary>
        /// ClearAll runs first, then LoadData reloads on a background task, so the grid shows
        /// whatever the manager returns after clearing.
        /// </summary>
        private void OnClear()
        {
            ServiceFactory.HistoryManager.ClearAll();
            LoadData();
        }
        private void OnDelete(History operationHistory)
        {
        }
        private void OnDownloadCommand(object controls)
        {
            // Expects the command parameter to be a List<object> with the grid as its first
            // element; any other elements are ignored.
            TelerikCore.RadGridView gridView = (controls as List<object>)[0] as TelerikCore.RadGridView;

            // The export goes through the inherited Download helper in CSV format, with null
            // passed for its second argument.
            Download(gridView, null, FileFormat.CSV);
        }

        private void OnOpenFileCommand(string filePath)
        {
            FileHelper.OpenFile(filePath);
        }

        /// <summary>
        /// Only resets the busy indicator; no loading or other state is changed.
        /// </summary>
        public void ActionCancelled()
        {
            ShowBusy = false;
        }
    }
}
