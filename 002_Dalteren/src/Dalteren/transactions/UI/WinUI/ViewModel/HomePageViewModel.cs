/*
 * Feeds the home page with three things: the static feature list, the operation history grouped by
 * day, and a two-series success/error chart for recent days. The constructor copies the features,
 * creates the commands and starts LoadPageData on a background task. That task reads all history,
 * groups the newest 100 entries by date and builds the chart from the full log, then raises change
 * notifications for the three properties, since their setters raise none. Selecting a feature
 * sends its page through the default messenger. The detail command navigates to the page that
 * matches a history entry's action and hands that entry to the page's view model.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class HomePageViewModel : ViewModelBaseEx
    {
        #region Constructor

        public HomePageViewModel()
        {
            // ToList gives this view model its own list, separate from the provider's collection.
            Features = StaticDataProvider.Instance.Features.ToList();

            OpenFileCommand = new RelayCommand<String>(OnOpenFileCommand);
            DetailCommand = new RelayCommand<History>(OnDetail);

            LoadPageData();
        }

        #endregion

        #region Properties

        public List<Feature> Features { get; set; }

        public List<History> OperationLog { get; set; }

        public List<HistoryPerDay> HistoryPerDayCollection { get; set; }

        public List<DateData> DataForChart { get; set; }

        public ICommand OpenFileCommand { get; private set; }

        /// <summary>
        /// Command To show the Operation Details
        /// </summary>
        public ICommand DetailCommand { get; private set; }

        private Feature selectedFeature;

        public Feature SelectedFeature
        {
            get { return selectedFeature; }
            set
            {
                // A null value is stored without sending anything; every non-null assignment sends
                // FeaturePage, even if the same feature is assigned again.
                selectedFeature = value;
                if (selectedFeature != null)
                    Messenger.Default.Send(selectedFeature.FeaturePage);
            }
        }

        #endregion

        #region Events

        private void OnOpenFileCommand(string file)
        {
            FileHelper.OpenFile(file);
        }

        private void OnDetail(History operationHistory)
        {
            // ShowBusy is reset at the end of the background task on every branch, including the
            // license fallback.
            ShowBusy = true;
            RunTaskInBackground(() =>
            {
                // Each branch needs both a matching action and a license. An entry whose action
                // matches but whose license check fails ends in the final else, which calls
                // CheckLicense for JobType.IMPORT.
                if (operationHistory.Action == HistoryAction.IMPORT && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                {
                    NavigateToPage(NavigationType.Import);
                    // The cast depends on NavigateToPage having made an ImportViewModel the
                    // selected one; any other type throws InvalidCastException.
                    ImportViewModel importViewModel = (ImportViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    Dalteren.transactions.Engine.ImportService.ImportJob job = new Dalteren.transactions.Engine.ImportService.ImportJob();
                    job.JobId = operationHistory.JobId;
                    job.TotalCount = operationHistory.TotalCount;
                    job.SuccessCount = operationHistory.SuccessCount;
                    job.ErrorCount = operationHistory.ErrorCount;
                    // ProcessedCount is set to TotalCount so the rebuilt job reads as finished;
                    // for example, total 50 with 48 successes and 2 errors gives processed 50.
                    job.ProcessedCount = operationHistory.TotalCount;

                    importViewModel.FileImportGridManager.Job = job;
                    importViewModel.InitializeAll(operationHistory, 2);
                }
                else if (HistoryAction.UPSSTORE == operationHistory.Action && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                {
                    NavigateToPage(NavigationType.UPSStore);
                    UPSStoreViewModel upsstoreViewModel = (UPSStoreViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    Dalteren.transactions.Engine.ImportService.ImportJob job = new Dalteren.transactions.Engine.ImportService.ImportJob();
                    job.JobId = operationHistory.JobId;
                    job.TotalCount = operationHistory.TotalCount;
                    job.SuccessCount = operationHistory.SuccessCount;
                    job.ErrorCount = operationHistory.ErrorCount;
                    job.ProcessedCount = operationHistory.TotalCount;

                    upsstoreViewModel.FileImportGridManager.Job = job;
                    upsstoreViewModel.InitializeAll(operationHistory, 1);

                }
                else if (HistoryAction.DELETE == operationHistory.Action && ExcelTransactionsLicenseManager.IsAllowed(JobType.DELETE))
                {
                    NavigateToPage(NavigationType.Delete);
                    var selectedViewModel = (DeleteViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    // Delete and migration hand the entry over through
                    // UIManager.RunTaskInUIBackground, while the two import branches call their
                    // view model directly from this task.
                    UIManager.RunTaskInUIBackground(() =>
                    {
                        selectedViewModel.OnDeleteDetail(operationHistory);
                    });
                }
                else if (HistoryAction.MIGRATION == operationHistory.Action && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT) && ExcelTransactionsLicenseManager.IsAllowed(JobType.EXPORT))
                {
                    NavigateToPage(NavigationType.MigrationDesktop);
                    var selectedViewModel = (MigrationViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    UIManager.RunTaskInUIBackground(() =>
                    {
                        selectedViewModel.OnDetail(operationHistory);
                    });
                }
                else
                    ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);
                ShowBusy = false;
            });
        }

        #endregion

        #region Methods

        private List<DateData> GetDataForChart()
        {
            List<DateData> dates = new List<DateData>();

            DateData dateDataSuccess = new DateData() { Data = new List<ChartBarValue>() };
            DateData dateDataError = new DateData() { Data = new List<ChartBarValue>() };

            // The cutoff is midnight six days before today, and the comparison is strict, so
            // entries from the later part of that day through today are kept, spanning up to seven
            // dates. Sorting ascending makes the bars run oldest to newest, and days with no
            // entries produce no bar.
            var filteredHistroyPerDayCollection = OperationLog.Where(x => x.StartTime > DateTime.Now.Date.AddDays(-6)).OrderBy(y => y.StartTime).ToList();
            foreach (var data in GetHistroyPerDayCollection(filteredHistroyPerDayCollection))
            {
                // Each day adds one bar to each series, both with the same date label, holding
                // that day's summed SuccessCount and ErrorCount respectively.
                dateDataSuccess.Data.Add(new ChartBarValue()
                {
                    DateString = data.Date.ToString("d/M/yyyy"),
                    Date = data.Date,
                    Count = data.ActivitiesPerDay.Sum(history => history.SuccessCount),
                    Type = Properties.Resources.Success,
                    Color = Brushes.Green
                });

                dateDataError.Data.Add(new ChartBarValue()
                {
                    DateString = data.Date.ToString("d/M/yyyy"),
                    Date = data.Date,
                    Count = data.ActivitiesPerDay.Sum(history => history.ErrorCount),
                    Type = Properties.Resources.Error_Label,
                    Color = Brushes.Red
                });
            }

            // The success series comes first and the error series second in the returned list.
            dates.Add(dateDataSuccess);
            dates.Add(dateDataError);

            return dates;
        }

        private void LoadPageData()
        {
            RunTaskInBackground(() =>
            {
                OperationLog = ServiceFactory.HistoryManager.GetAll();

                // Only the newest 100 entries are grouped for the history list, and the descending
                // order puts the newest day first.
                var last100Activities = OperationLog.OrderByDescending(x => x.StartTime).Take(100).ToList();

                HistoryPerDayCollection = GetHistroyPerDayCollection(last100Activities);

                // The chart is built from the full OperationLog rather than the 100-entry subset,
                // so it must run after OperationLog is assigned.
                DataForChart = GetDataForChart();
                // Notifications are raised only after all three properties are set, so the view
                // never sees a partial state.
                this.RaisePropertyChanged(() => OperationLog);
                this.RaisePropertyChanged(() => HistoryPerDayCollection);
                this.RaisePropertyChanged(() => DataForChart);
            });
        }

        private List<HistoryPerDay> GetHistroyPerDayCollection(List<History> activitiesCollection)
        {
            foreach (History history in activitiesCollection)
            {
                // This writes FileName on the caller's History objects: the text after the last
                // backslash, so "C:\data\jobs.xlsx" becomes "jobs.xlsx", and a null File gives a
                // null FileName.
                history.FileName = history.File?.Split('\\').Last();
            }
            // GroupBy keeps groups in the order their first entry appears, so the day order
            // follows the input list's sort.
            return activitiesCollection.GroupBy(history => history.StartTime.Date).Select(historyGroup => new HistoryPerDay()
            {
                Date = historyGroup.Key,
                ActivitiesPerDay = historyGroup.ToList()
            }).ToList();
        }

        #endregion

    }
}
