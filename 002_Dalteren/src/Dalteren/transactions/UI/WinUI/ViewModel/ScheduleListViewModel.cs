/*
 * Lists saved export schedules and lets the user edit, delete, enable, run, audit and open the
 * output folder of each, and start or stop all scheduling at once. LoadData reads every schedule
 * from ExportScheduleManager on a background task, numbers it and builds its summary text, and
 * most commands call it again afterwards to refresh the list. Changes are written to
 * ExportScheduleManager first and then mirrored into Scheduler by schedule Id. The
 * m_isStopSchedules flag is true while schedules are running, and every start or stop goes through
 * ControlStartStopSchedules, which keeps that flag in step.
 */
using ExportService.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.ExternalStore.Executor;
using DalteRen.ExternalStore.Executor;
using DalteRen.ExportService.Manager;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.ExternalStore.Scheduler;
using ExportService.Filters;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ScheduleListViewModel : CommonAutomationViewModel
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ScheduleListViewModel));
        /// <summary>
        /// Backing list for ExportSchedules; LoadData replaces it as a whole rather than editing it
        /// in place.
        /// </summary>
        private List<ExportSchedule> m_exportSchedule;

        public ScheduleListViewModel() : base()
        {
            m_exportSchedule = new List<ExportSchedule>();
            SearchEditCommand = new RelayCommand<ExportSchedule>(OnSearchEditCommand);
            ScheduleEditCommand = new RelayCommand<ExportSchedule>(OnScheduleEditCommand);
            ScheduleDeleteCommand = new RelayCommand<ExportSchedule>(OnScheduleDeleteCommand);
            ScheduleEnableCommand = new RelayCommand<ExportSchedule>(OnScheduleEnableCommand);
            RunNowCommand = new RelayCommand<ExportSchedule>(OnRunNowCommand);
            AuditCommand = new RelayCommand<ExportSchedule>(OnAuditCommand);
            ToggleStopStartSchedulesCommand = new RelayCommand(OnToggleStopStartSchedulesCommand);
            OpenFolderCommand = new RelayCommand<ExportSchedule>(OnOpenFolderCommand);
            NavigateToExportPageCommand = new RelayCommand(OnNavigateToExportPageCommand);
            // LoadData runs in the background, so the list may still be empty here; the Count
            // check below asks the manager directly for that reason.
            LoadData();
            if (ExportScheduleManager.Instance.Count > 0)
                SchedulesStartStopControlVisibility = Visibility.Visible;
        }

        private ICommand _searchEditCommand;

        public ICommand SearchEditCommand
        {
            get { return _searchEditCommand; }
            set { _searchEditCommand = value; }
        }

        private ICommand _navigateToExportPageCommand;

        public ICommand NavigateToExportPageCommand
        {
            get { return _navigateToExportPageCommand; }
            set { _navigateToExportPageCommand = value; }
        }

        public List<ExportSchedule> ExportSchedules
        {
            get { return m_exportSchedule; }
            set { Set(() => ExportSchedules, ref m_exportSchedule, value); }
        }

        private void LoadData()
        {
            ShowBusy = true;
            RunTaskInBackground(() =>
            {
                // Newest ScheduleTime first, so SerialNO 1 is the latest schedule, 2 the next, and
                // so on.
                ExportSchedules = ExportScheduleManager.Instance.GetAll()
                .OrderByDescending(x => x.ScheduleTime).ToList();
                // True while any schedule is enabled, which marks scheduling as running; with no
                // enabled schedule the toggle treats it as stopped.
                IsStopSchedules = ExportSchedules.Any(x => x.Enabled);

                int itemNo = 1;
                foreach (var item in ExportSchedules)
                {
                    item.SerialNO = itemNo++;
                    // ScheduleTime.Value is read for daily, weekly and monthly schedules, so those
                    // must carry a time. "Custom" schedules are described only by their cron
                    // expression.
                    if (item.Frequency == "Daily")
                        item.Summary = $"Schedule export runs daily at {item.ScheduleTime.Value.ToString("hh:mm tt")}";
                    else if (item.Frequency == "Weekly")
                    {
                        var daysOfWeek = string.Join(", ", item.DaysOfWeek);
                        item.Summary = $"Schedule export runs every {daysOfWeek} at {item.ScheduleTime.Value.ToString("hh:mm tt")}";
                    }
                    else if (item.Frequency == "Monthly")
                    {
                        item.Summary = $"Schedule export runs every month on the {item.MonthlyDate}{GetDaySuffix(item.MonthlyDate)} day at {item.ScheduleTime.Value.ToString("hh:mm tt")}";
                    }
                    else if (item.Frequency == "Custom")
                    {
                        item.Summary = $"Schedule export runs based the {item.CronExpression} expression";
                    }
                }
                // Raised again because SerialNO and Summary were set on the items after the setter
                // had already raised its change.
                RaisePropertyChanged(() => ExportSchedules);
                ShowBusy = false;
            });
        }

        private void OnSearchEditCommand(ExportSchedule exportSchedule)
        {
            // The item is fetched again by ReportName so the page is filled from the stored
            // schedule rather than the bound list item.
            var currentExportSchedule = ExportScheduleManager.Instance.Get(exportSchedule.ReportName);
            var viewModel = new ViewModelLocator();
            ExportViewModel exportViewModel = new ExportViewModel(currentExportSchedule);
            viewModel.Main.SelectedViewModel = exportViewModel;
            viewModel.Main.PreviousNavigationType = Models.NavigationType.Export;

            // Declared before it is assigned so the delegate can unsubscribe itself: if the steps
            // below clear the filter control, the saved filters are put back once, and later
            // clears leave them alone.
            Action action = null;
            action = delegate ()
            {
                // Select(x => x) yields the same FilterEntity objects in a new collection, so the
                // schedule and the page share those entities.
                exportViewModel.FilterViewModel.FilterEntityCollection = new ObservableCollection<FilterEntity>(currentExportSchedule.FilterEntityCollection.Select(x => x));
                exportViewModel.FilterViewModel.AfterClearFilterControl -= action;
            };
            exportViewModel.FilterViewModel.AfterClearFilterControl += action;

            exportViewModel.EntityName = currentExportSchedule.EntityName;
            // Must follow EntityName; SelectedDuration is likewise set before
            // OnSelectedDurationCommand so that command sees the saved duration.
            exportViewModel.OnEntitySelectedCommand();
            exportViewModel.CurrentTemplate = currentExportSchedule.Template;
            exportViewModel.SelectedDuration = currentExportSchedule.Duration;
            exportViewModel.OnSelectedDurationCommand();
            exportViewModel.SelectedDateType = currentExportSchedule.DateType;
            exportViewModel.ExportSettings = currentExportSchedule.ExportSettings;
            // Explicit dates are copied only for the "Range" duration, whose dates the schedule
            // runs with (ScheduleExecutor). Other durations take their range from
            // OnSelectedDurationCommand.
            if (currentExportSchedule.Duration == "Range")
            {
                exportViewModel.SelectedDateTo = currentExportSchedule.DateTo;
                exportViewModel.SelectedDateFrom = currentExportSchedule.DateFrom;
            }
        }

        private void OnNavigateToExportPageCommand()
        {
            var viewModel = new ViewModelLocator();
            ExportViewModel exportViewModel = new ExportViewModel();
            viewModel.Main.SelectedViewModel = exportViewModel;
            viewModel.Main.PreviousNavigationType = Models.NavigationType.Export;
        }

        private void OnScheduleEditCommand(ExportSchedule exportSchedule)
        {
            // ShowDialog blocks until the dialog closes; the list is then reloaded whatever the
            // user did in it.
            new ScheduleViewModel(ExportScheduleManager.Instance.Get(exportSchedule.ReportName), false).ShowDialog();
            LoadData();
        }

        private void OnScheduleDeleteCommand(ExportSchedule exportSchedule)
        {
            // The delete runs only when the confirmation returns DialogResult true; closing or
            // cancelling does nothing.
            RadWindow.Confirm(Properties.Resources.ScheduleDeleteConfirmation, (x, y) =>
            {
                if (y.DialogResult == true)
                {
                    try
                    {
                        ExportScheduleManager.Instance.Delete(exportSchedule);
                        // The stored schedule goes first, then its job in Scheduler by Id; if
                        // either throws, the error is shown and logged, and later steps are
                        // skipped.
                        Scheduler.Instance.Delete(exportSchedule.Id);
                        LoadData();
                        UIManager.ShowPopupAlert(Properties.Resources.Deleted, Properties.Resources.DeletedSuccessfully);
                        // Once the last schedule is removed, scheduling is stopped and the
                        // start/stop control is hidden, the reverse of the constructor's Count
                        // check.
                        if (ExportScheduleManager.Instance.Count == 0)
                        {
                            SchedulerStartup.StopSchedules();
                            SchedulesStartStopControlVisibility = Visibility.Collapsed;
                        }
                    }
                    catch (Exception ex)
                    {
                        UIManager.ShowPopupAlert(Properties.Resources.Error, ex.Message);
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
                UIManager.ShowPopupAlert(Properties.Resources.Saved, Properties.Resources.SavedSuccessfully);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Properties.Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// The Enabled value carried by the passed item is copied onto the stored schedule and
        /// saved, then Scheduler is brought in line: disabling removes the job by Id, enabling adds
        /// it.
        /// </summary>
        private void ProcessEnable(ExportSchedule exportSchedule)
        {
            ExportSchedule currentExportSchedule = ExportScheduleManager.Instance.Get(exportSchedule.ReportName);
            currentExportSchedule.Enabled = exportSchedule.Enabled;
            ExportScheduleManager.Instance.Update(currentExportSchedule);
            if (exportSchedule.Enabled)
            {
                // When scheduling is stopped, enabling one schedule starts scheduling as a whole
                // and returns without Scheduler.Add; starting runs SchedulerStartup.LoadSchedules
                // in the background instead.
                if (!m_isStopSchedules)
                {
                    ControlStartStopSchedules(false);
                    return;
                }
                Scheduler.Instance.Add(currentExportSchedule);
            }
            else
            {
                Scheduler.Instance.Delete(currentExportSchedule.Id);
            }
        }

        private void OnRunNowCommand(ExportSchedule exportSchedule)
        {
            // If the license check fails nothing more happens here; no message is shown by this
            // method.
            if (ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
            {
                if (QBService.QBSessionManager.ConnectedCompanyFile() == null)
                    QBService.QBSessionManager.OpenQBConnection();

                // The schedule runs only against the company file it was made for; a plain string
                // comparison of the connected path with CompanyFilePath decides it.
                if (QBService.QBSessionManager.ConnectedCompanyFile() == exportSchedule.CompanyFilePath)
                {
                    // Scheduling is started first if it was stopped, then the schedule is queued
                    // for an immediate run.
                    if (!m_isStopSchedules)
                        ControlStartStopSchedules(false);
                    ExportActionExecutor.Instance.AddExportRunNowScheduleQueue(exportSchedule);
                }
                else
                {
                    UIManager.ShowPopupAlert(Properties.Resources.Infomation, Properties.Resources.CannotRunNow);
                }
            }
        }

        private void OnAuditCommand(ExportSchedule exportSchedule)
        {
            var currentExportSchedule = ExportScheduleManager.Instance.Get(exportSchedule.ReportName);
            // With null or empty Logs there is nothing to audit, so a message is shown instead of
            // the dialog.
            if (currentExportSchedule.Logs != null && currentExportSchedule.Logs.Count > 0)
            {
                new AuditViewModel(currentExportSchedule).ShowDialog();
            }
            else
            {
                UIManager.ShowPopupAlert(Properties.Resources.AuditHeader, Properties.Resources.AuditMessage);
            }
        }

        /// <summary>
        /// Always stops, unlike the toggle, which chooses by the current state.
        /// </summary>
        public void CancelSchdules()
        {
            ControlStartStopSchedules(true);
        }

        public void OnToggleStopStartSchedulesCommand()
        {
            // Passes the running flag as the stop request: running (true) stops everything,
            // stopped (false) starts it.
            ControlStartStopSchedules(m_isStopSchedules);
        }

        private void ControlStartStopSchedules(bool stopSchedules)
        {
            if (stopSchedules)
            {
                StopSchedules();
                IsStopSchedules = false;
                // Only the stop path clears the busy state; the start path leaves it as it is.
                SetBusy(false);
                ServiceLocator.Current.GetInstance<MainViewModel>().NotifyUser(Properties.Resources.SchedulesStopped);
            }
            else
            {
                StartSchedules();
                IsStopSchedules = true;
                ServiceLocator.Current.GetInstance<MainViewModel>().NotifyUser(Properties.Resources.ScheduleStarted);
            }
        }

        /// <summary>
        /// Each listed schedule is set to disabled and sent through ProcessEnable, which saves it
        /// and removes its Scheduler job. If one throws, the schedules before it stay disabled, the
        /// rest are untouched and LoadData is skipped.
        /// </summary>
        private void StopSchedules()
        {
            SchedulerStartup.StopSchedules();
            try
            {
                m_exportSchedule.ForEach(schedule =>
                {
                    schedule.Enabled = false;
                    ProcessEnable(schedule);
                });
                LoadData();
            }
            catch (Exception e)
            {
                UIManager.ShowPopupAlert(Properties.Resources.Error, e.Message);
                LOG.Error(e);
            }
        }

        /// <summary>
        /// Static and free of view model state, so callers must set IsStopSchedules themselves, as
        /// ControlStartStopSchedules does.
        /// </summary>
        public static void StartSchedules()
        {
            AsyncManager.RunTaskBackground(100, () =>
            {
                SchedulerStartup.LoadSchedules();
            });
        }

        private void OnOpenFolderCommand(ExportSchedule exportSchedule)
        {
            try
            {
                // ExportTo is handed to the shell to open; any failure, such as a missing folder,
                // is shown in a popup and logged.
                System.Diagnostics.Process.Start(exportSchedule.ExportTo);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Properties.Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }
    }
}
