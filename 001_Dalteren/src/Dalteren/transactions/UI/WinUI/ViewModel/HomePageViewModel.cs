/*
 * Supplies the home page with features, recent operation history and a weekly chart. The
 * constructor copies the feature list, creates the commands and starts a background load. That
 * load keeps the full history in OperationLog, groups the 100 newest entries by calendar day,
 * builds daily success and error series for the past week, and then raises change notifications
 * for all three lists. Selecting a feature sends its page through the default messenger. The
 * detail command navigates to the page that matches a history entry's action, after a license
 * check, and hands the entry to that page's view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.Helpers;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class HomePageViewModel:ViewModelBaseEx
    {
        private List<Feature> features;
        private Feature selectedFeature;
        private List<History> operationLog;
        private List<HistoryPerDay> historyPerDayCollection;
        private List<DateData> dataForChart;
        public HomePageViewModel()
        {
            // ToList copies the provider's features, so later changes to the provider's collection
            // are not reflected here.
            this.Features = StaticDataProvider.Instance.Features.ToList();
            this.OpenFileCommand = new RelayCommand<string>(OnOpenFileCommand);
            this.DetailCommand = new RelayCommand<History>(OnDetail);
            // The load runs in the background, so OperationLog, HistoryPerDayCollection and
            // DataForChart are still null when the constructor returns.
            this.LoadPageData();
        }

        public List<Feature> Features
        {
            get { return this.features; }
            set { this.features = value; }
        }

        /// <summary>
        /// These setters raise no change notification; LoadPageData raises it explicitly once all
        /// three lists are filled.
        /// </summary>
        public List<History> OperationLog
        {
            get { return this.operationLog; }
            set { this.operationLog = value; }
        }

        public List<HistoryPerDay> HistoryPerDayCollection 
        {
            get { return this.historyPerDayCollection; }
            set { this.historyPerDayCollection = value; }
        }

        public List<DateData> DataForChart
        {
            get { return this.dataForChart; }
            set { this.dataForChart = value; }
        }

        public ICommand OpenFileCommand { get; private set; }

        public ICommand DetailCommand { get; private set; }

        public Feature SelectedFeature
        {
            get { return this.selectedFeature; }
            // There is no equality check, so assigning the same feature again sends its page
            // again; assigning null stores it and sends nothing.
            set
            {
                this.selectedFeature = value;
                if (this.selectedFeature != null)
                {
                    // The message is typed by FeaturePage's type, so it reaches recipients
                    // registered for that type.
                    Messenger.Default.Send(this.selectedFeature.FeaturePage);
                }
            }
        }

        private void OnOpenFileCommand(string file)
        {
            FileHelper.OpenFile(file);
        }

        private void OnDetail(History operationHistory)
        {
            // The busy flag is raised before the background work starts and is cleared at the end
            // of that work, whichever branch runs.
            this.ShowBusy = true;
            RunTaskInBackground(() =>
            {
                // The branches are tested in order and the first match wins; an action whose
                // license is denied falls through to the final else.
                if (HistoryAction.IMPORT == operationHistory.Action &&
                    ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                {
                    this.NavigateToPage(NavigationType.Import);
                    // NavigateToPage must run first, because the cast reads the newly selected
                    // page's view model; if that view model is a different type, the cast throws
                    // InvalidCastException.
                    var importViewModel = (ImportViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    // The job is rebuilt from the stored counts, and ProcessedCount equals
                    // TotalCount, so the job shows as fully processed.
                    importViewModel.FileImportGridManager.Job = new ImportService.ImportJob
                    {
                        JobId = operationHistory.JobId,
                        TotalCount = operationHistory.TotalCount,
                        SuccessCount = operationHistory.SuccessCount,
                        ErrorCount = operationHistory.ErrorCount,
                        ProcessedCount = operationHistory.TotalCount,
                    };
                    // This passes POWER_TRANSACTION, while the UPS store branch below passes
                    // DeviceType.UPS.
                    importViewModel.InitializeAll(operationHistory, DeviceType.POWER_TRANSACTION);
                }
                else if (HistoryAction.UPSSTORE == operationHistory.Action && 
                    ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                {
                    this.NavigateToPage(NavigationType.UPSStore);
                    var upsStoreViewModel = (UPSStoreViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    upsStoreViewModel.FileImportGridManager.Job = new ImportService.ImportJob
                    {
                        JobId = operationHistory.JobId,
                        TotalCount = operationHistory.TotalCount,
                        SuccessCount = operationHistory.SuccessCount,
                        ErrorCount = operationHistory.ErrorCount,
                        ProcessedCount = operationHistory.TotalCount,
                    };
                    upsStoreViewModel.InitializeAll(operationHistory, DeviceType.UPS);
                }
                else if (HistoryAction.DELETE == operationHistory.Action 
                    && ExcelTransactionsLicenseManager.IsAllowed(JobType.DELETE))
                {
                    this.NavigateToPage(NavigationType.Delete);
                    var selectedViewModel = (DeleteViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    // Unlike the two import branches, the delete and migration hand-offs go
                    // through UIManager.RunTaskInUIBackground.
                    UIManager.RunTaskInUIBackground(() =>
                    {
                        selectedViewModel.OnDeleteDetail(operationHistory);
                    });
                }
                else if(HistoryAction.MIGRATION == operationHistory.Action && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT) && ExcelTransactionsLicenseManager.IsAllowed(JobType.EXPORT))
                {
                    this.NavigateToPage(NavigationType.MigrationDesktop);
                    var selectedViewModel = (MigrationViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                    UIManager.RunTaskInUIBackground(() =>
                    {
                        selectedViewModel.OnDetail(operationHistory);
                    });
                }
                else
                {
                    // This branch covers both unmatched actions and denied licenses, and it always
                    // checks the IMPORT license, whatever the action was.
                    ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);
                }
                this.ShowBusy = false;
            });
        }

        private List<DateData> GetDataForChart()
        {
            var returnData = new List<DateData>();

            var seriesData = new DateData
            {
                Data = new List<ChartBarValue>()
            };

            var seriesError = new DateData
            {
                Data = new List<ChartBarValue>()
            };

            // The cutoff is midnight six days ago, and the comparison is strict, so an entry
            // stamped exactly at that midnight is left out; the window spans up to seven calendar
            // days, ending now. OperationLog must already be loaded.
            var reoprts = this.OperationLog.Where(x => x.StartTime > DateTime.Now.Date.AddDays(-6)).OrderBy(y => y.StartTime).ToList();
            // Only days that have entries produce bars; a day with no activity is absent from both
            // series.
            foreach (var item in GetHistroyPerDayCollection(reoprts))
            {
                seriesData.Data.Add(new ChartBarValue
                {
                    DateString = item.Date.ToString("MM/dd"),
                    Date = item.Date,
                    Count = item.ActivitiesPerDay.Sum(history => history.SuccessCount),
                    Type = "Success",
                    Color = System.Windows.Media.Brushes.Green
                });

                seriesError.Data.Add(new ChartBarValue
                {
                    DateString = item.Date.ToString("MM/dd"),
                    Date = item.Date,
                    Count = item.ActivitiesPerDay.Sum(history => history.ErrorCount),
                    Type = "Failure",
                    Color = System.Windows.Media.Brushes.Red
                });
            }

            // The order is fixed: the success series comes first and the failure series second.
            returnData.Add(seriesData);
            returnData.Add(seriesError);

            return returnData;
        }

        private void LoadPageData()
        {
            this.RunTaskInBackground(() =>
            {
                // This must be assigned before GetDataForChart runs, because that method filters
                // OperationLog.
                this.OperationLog = ServiceFactory.HistoryManager.GetAll();

                // Sorting newest first and keeping 100 entries means the day groups built next
                // also come out newest day first, since GroupBy keeps the order in which keys
                // first appear.
                var reoprts = this.OperationLog.OrderByDescending(x => x.StartTime).Take(100).ToList();

                this.HistoryPerDayCollection = this.GetHistroyPerDayCollection(reoprts);

                this.DataForChart = GetDataForChart();

                // These notifications are needed because the property setters themselves notify no
                // one.
                this.RaisePropertyChanged(() => this.OperationLog);
                this.RaisePropertyChanged(() => this.HistoryPerDayCollection);
                this.RaisePropertyChanged(() => this.DataForChart);
            });
        }

        private List<HistoryPerDay> GetHistroyPerDayCollection(List<History> activitiesCollection)
        {
            // This changes the History objects themselves, which are the same objects held in
            // OperationLog.
            foreach (var item in activitiesCollection)
            {
                //Get the file name from the file path.
                item.FileName = (item.File == null) ? null : item.File.Split('\\').Last();
            }

            // Entries are grouped by the date part of StartTime, ignoring the time of day.
            var perDayCollection = activitiesCollection.GroupBy(history => history.StartTime.Date)
                                                       .Select(historyGroup => new HistoryPerDay
                                                                               {
                                                                                         Date = historyGroup.Key,
                                                                                         ActivitiesPerDay = historyGroup.ToList()
                                                                               })
                                                       .ToList();
            return perDayCollection;
        }
        
    }
}
