/*
 * Lists the export schedules held by ExportScheduleManager and handles edit, delete, enable,
 * run-now, audit and open-folder actions on them. LoadData rebuilds the list on a background task,
 * and most changes are written through the manager first and then reloaded, so the grid reflects
 * the store. Enabling or disabling a schedule saves the flag and then adds the job to the
 * Scheduler singleton or removes it. The inherited m_isStopSchedules/IsStopSchedules flag is true
 * while schedules run. ControlStartStopSchedules flips it between stopping and starting, and each
 * time it notifies the MainViewModel.
 */
using ExportService.PRIVERIO;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using DalteRen.ExportService.Manager;
using DalteRen.ExternalStore.Executor;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ScheduleListViewModel : CommonAutomationViewModel
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ScheduleListViewModel));
        /// <summary>
        /// This backing list is replaced wholesale by LoadData. StopSchedules iterates it, so
        /// StopSchedules acts on the list from the last load.
        /// </summary>
        private List<ExportSchedule> m_exportSchedule = new List<ExportSchedule>();
        public ICommand SearchEditCommand { get; set; }
        public ICommand NavigateToExportPageCommand { get; set; }
        public List<ExportSchedule> ExportSchedules
        {
            get
            {
                return m_exportSchedule;
            }
            set
            {
                Set(() => ExportSchedules, ref m_exportSchedule, value);
            }
        }

        public ScheduleListViewModel()
        {
            SearchEditCommand = new RelayCommand<ExportSchedule>(OnSearchEditCommand);
            ScheduleEditCommand = new RelayCommand<ExportSchedule>(OnScheduleEditCommand);
            ScheduleDeleteCommand = new RelayCommand<ExportSchedule>(OnScheduleDeleteCommand);
            ScheduleEnableCommand = new RelayCommand<ExportSchedule>(OnScheduleEnableCommand);
            RunNowCommand = new RelayCommand<ExportSchedule>(OnRunNowCommand);
            AuditCommand = new RelayCommand<ExportSchedule>(OnAuditCommand);
            ToggleStopStartSchedulesCommand = new RelayCommand(OnToggleStopStartSchedulesCommand);
            OpenFolderCommand = new RelayCommand<ExportSchedule>(OnOpenFolderCommand);
            NavigateToExportPageCommand = new RelayCommand(OnNavigateToExportPageCommand);
            // LoadData runs in the background, so ExportSchedules may still be empty here; the
            // visibility check therefore asks the manager for its count directly.
            LoadData();
            if (ExportScheduleManager.Instance.Count > 0)
            {
                SchedulesStartStopControlVisibility = Visibility.Visible;
            }
        }

        private void LoadData()
        {
            ShowBusy = true;
            RunTaskInBackground(() =>
            {
                // Sorting newest ScheduleTime first fixes the order that the serial numbers below
                // follow.
                ExportSchedules = ExportScheduleManager.Instance.GetAll().OrderByDescending(x => x.ScheduleTime).ToList();
                // Any one enabled schedule marks the scheduler as running; for an empty list the
                // flag is false.
                IsStopSchedules = ExportSchedules.Any(x => x.Enabled);
                int count = 1;
                foreach (var item in ExportSchedules)
                {
                    // Numbers run from 1 in list order, so with three schedules the newest gets 1
                    // and the oldest gets 3.
                    item.SerialNO = count++;
                    if (item.Frequency == JobFrequency.Daily)
                    {
                        // The Daily, WeekDays and Monthly summaries read ScheduleTime.Value, so
                        // these frequencies need a schedule time. A Cron summary uses only the
                        // expression. Any other frequency keeps whatever Summary it already had.
                        item.Summary =
                            string.Format(
                            Resources.FrequencyDailyMessage,
                              item.ScheduleTime.Value.ToString(Resources.TimeFormat));
                    }
                    else if (item.Frequency == JobFrequency.WeekDays)
                    {
                        item.Summary =
                           string.Format(
                            Resources.FrequencyWeekDaysMessage,
                            string.Join(string.Empty,
                            item.DaysOfWeek),
                            item.ScheduleTime.Value.ToString(Resources.TimeFormat)
                            );
                    }
                    else if (item.Frequency == JobFrequency.Monthly)
                    {
                        item.Summary =
                          string.Format(
                               Resources.FrequencyMonthlyMessage,
                              item.MonthlyDate,
                              GetDaySuffix(item.MonthlyDate),
                              item.ScheduleTime.Value.ToString(Resources.TimeFormat)
                              );
                    }
                    else if (item.Frequency == JobFrequency.Cron)
                    {
                        item.Summary =
                           string.Format(
                               Resources.FrequencyCronMessage,
                              item.CronExpression
                              );
                    }
                }
                // The list was assigned before its items were given serial numbers and summaries,
                // so the change is raised again to make bindings re-read the mutated items.
                RaisePropertyChanged(() => ExportSchedules);
                ShowBusy = false;
            });

        }

        private void OnSearchEditCommand(ExportSchedule exportSchedule)
        {
            // The clicked row serves only as a lookup key; every value loaded into the export page
            // comes from the stored schedule fetched by ReportName.
            ExportSchedule currentExportSchedule = ExportScheduleManager.Instance.Get(exportSchedule.ReportName);
            ViewModelLocator locator = new ViewModelLocator();
            ExportViewModel exportViewModel = new ExportViewModel(currentExportSchedule);
            locator.Main.SelectedViewModel = exportViewModel;
            locator.Main.PreviousNavigationType = Models.NavigationType.Export;
            // Declaring the delegate as null first lets the lambda refer to itself. On the next
            // filter-control clear it copies the saved filters into a new collection and detaches
            // itself, so later clears do not reapply them.
            Action action = null;
            action = () =>
            {
                exportViewModel.FilterViewModel.FilterEntityCollection = new System.Collections.ObjectModel.ObservableCollection<ExportService.Filters.FilterEntity>(currentExportSchedule.FilterEntityCollection.Select(x => x));
                exportViewModel.FilterViewModel.AfterClearFilterControl -= action;
            };
            exportViewModel.FilterViewModel.AfterClearFilterControl += action;
            // EntityName is assigned before OnEntitySelectedCommand runs, and SelectedDuration
            // before OnSelectedDurationCommand, so each command sees the schedule's value.
            exportViewModel.EntityName = currentExportSchedule.EntityName;
            exportViewModel.OnEntitySelectedCommand();
            exportViewModel.CurrentTemplate = currentExportSchedule.Template;
            exportViewModel.SelectedDuration = currentExportSchedule.Duration;
            exportViewModel.OnSelectedDurationCommand();
            exportViewModel.SelectedDateType = currentExportSchedule.DateType;
            exportViewModel.ExportSettings = currentExportSchedule.ExportSettings;
            // The explicit date range is copied only for CustomDates, after the duration command
            // has already run.
            if (currentExportSchedule.Duration == FilterDurationType.CustomDates)
            {
                exportViewModel.SelectedDateTo = currentExportSchedule.DateTo;
                exportViewModel.SelectedDateFrom = currentExportSchedule.DateFrom;
            }
        }

        private void OnNavigateToExportPageCommand()
        {
            ViewModelLocator locator = new ViewModelLocator();
            ExportViewModel exportViewModel = new ExportViewModel();
            locator.Main.SelectedViewModel = exportViewModel;
            locator.Main.PreviousNavigationType = Models.NavigationType.Export;
        }

        private void OnScheduleEditCommand(ExportSchedule exportSchedule)
        {
            ExportSchedule schedule = ExportScheduleManager.Instance.Get(exportSchedule.ReportName);
            new ScheduleViewModel(schedule, false).ShowDialog();
            // Reloads once the edit dialog returns so the list and summaries show the saved
            // changes.
            LoadData();
        }
        private void OnScheduleDeleteCommand(ExportSchedule exportSchedule)
        {
            // Nothing happens unless the confirmation closes with DialogResult exactly true; a
            // false or null result is ignored.
            RadWindow.Confirm(Resources.ScheduleDeleteConfirmation, (x, y) =>
             {
                 if (y.DialogResult == true)
                 {
                     try
                     {
                         // The schedule is removed from the manager first and then from the
                         // scheduler by Id. The list is reloaded before the success popup appears.
                         ExportScheduleManager.Instance.Delete(exportSchedule);
                         Dalteren.ExternalStore.Scheduler.Scheduler.Instance.Delete(exportSchedule.Id);
                         LoadData();
                         UIManager.ShowPopupAlert(Resources.Deleted, Resources.DeletedSuccessfully);
                         // Deleting the last schedule stops the scheduler and hides the start/stop
                         // control that the constructor showed when schedules existed.
                         if (ExportScheduleManager.Instance.Count == 0)
                         {
                             SchedulerStartup.StopSchedules();
                             this.SchedulesStartStopControlVisibility = Visibility.Collapsed;
                         }
                     }
                     catch (Exception ex)
                     {
                         UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                         LOG.Error(ex);
                     }
                 }
             });
        }

        private void OnScheduleEnableCommand(ExportSchedule exportSchedule)
        {
            try
            {
                ProcessEnable(exportSchedule);
                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }

        private void ProcessEnable(ExportSchedule exportSchedule)
        {
            ExportSchedule schedule = ExportScheduleManager.Instance.Get(exportSchedule.ReportName);
            // The Enabled value from the row is copied onto a freshly fetched stored schedule, and
            // that stored copy is what gets saved.
            schedule.Enabled = exportSchedule.Enabled;
            ExportScheduleManager.Instance.Update(schedule);
            if (exportSchedule.Enabled)
            {
                // If schedules are stopped, enabling one starts all of them through
                // SchedulerStartup instead of adding this job alone. The return skips the single
                // Add.
                if (!m_isStopSchedules)
                {
                    ControlStartStopSchedules(false);
                    return;
                }
                Dalteren.ExternalStore.Scheduler.Scheduler.Instance.Add(schedule);
            }
            else
            {
                // Disabling removes the job by Id. StopSchedules depends on this branch, because
                // the schedules it passes always have Enabled set to false.
                Dalteren.ExternalStore.Scheduler.Scheduler.Instance.Delete(schedule.Id);
            }
        }

        private void OnRunNowCommand(ExportSchedule exportSchedule)
        {
            // Nothing runs without an export license. A missing company-file connection triggers
            // one attempt to open it before the paths are compared.
            if (ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
            {
                if (QBService.QBSessionManager.ConnectedCompanyFile() == null)
                {
                    QBService.QBSessionManager.OpenQBConnection();
                }
                // The run is queued only when the connected company file equals the schedule's
                // CompanyFilePath under string equality. Stopped schedules are started first.
                if (QBService.QBSessionManager.ConnectedCompanyFile() == exportSchedule.CompanyFilePath)
                {
                    if (!m_isStopSchedules)
                    {
                        ControlStartStopSchedules(false);
                    }
                    ExportActionExecutor.Instance.AddExportRunNowScheduleQueue(exportSchedule);
                }
                else
                {
                    UIManager.ShowPopupAlert(Resources.Infomation, Resources.CannotRunNow);
                }
            }
        }

        private void OnAuditCommand(ExportSchedule exportSchedule)
        {
            ExportSchedule schedule = ExportScheduleManager.Instance.Get(exportSchedule.ReportName);
            // The audit dialog opens only when the stored schedule has at least one log entry;
            // otherwise an informational popup is shown.
            if (schedule.Logs != null && schedule.Logs.Count > 0)
            {
                new AuditViewModel(schedule).ShowDialog();
            }
            else
            {
                UIManager.ShowPopupAlert(Resources.AuditHeader, Resources.AuditMessage);
            }
        }

        public void CancelSchdules()
        {
            // Passing true always takes the stop branch, whatever the current state.
            ControlStartStopSchedules(true);
        }


        #region Stop and start schedules

        public void OnToggleStopStartSchedulesCommand()
        {
            // The current state picks the branch: true (running) stops all schedules, false starts
            // them.
            ControlStartStopSchedules(m_isStopSchedules);
        }

        private void ControlStartStopSchedules(bool stopSchedules)
        {
            if (stopSchedules)
            {
                StopSchedules();
                IsStopSchedules = false;
                // Only the stop path clears the busy indicator.
                SetBusy(false);
                ServiceLocator.Current.GetInstance<MainViewModel>().NotifyUser(Resources.SchedulesStopped);
            }
            else
            {
                StartSchedules();
                IsStopSchedules = true;
                ServiceLocator.Current.GetInstance<MainViewModel>().NotifyUser(Resources.ScheduleStarted);
            }
        }

        private void StopSchedules()
        {
            // The scheduler is stopped before the per-schedule loop, so the loop persists Enabled
            // = false for each listed schedule and removes its job.
            Dalteren.ExternalStore.Executor.SchedulerStartup.StopSchedules();
            try
            {
                m_exportSchedule.ForEach(schedule =>
               {
                   schedule.Enabled = false;
                   ProcessEnable(schedule);
               });
                // Reloading after the loop resets IsStopSchedules from the saved flags; with every
                // schedule disabled it comes out false.
                LoadData();
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// This method is static and touches no instance state; it only runs
        /// SchedulerStartup.LoadSchedules through AsyncManager's background runner.
        /// </summary>
        public static void StartSchedules()
        {
            AsyncManager.RunTaskBackground(100, () =>
               {
                   SchedulerStartup.LoadSchedules();
               });
        }

        #endregion

        private void OnOpenFolderCommand(ExportSchedule exportSchedule)
        {
            try
            {
                // The ExportTo value is handed straight to Process.Start. Any failure, such as a
                // missing path, is shown to the user and logged.
                Process.Start(exportSchedule.ExportTo);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }
    }
}
