/*
 * Backs the import automation screen: it lists the stored import schedules and handles adding,
 * editing, deleting, enabling, running now, auditing and opening folders. Stored schedule data
 * lives in ImportScheduleManager, while ImportScheduler and ImportSchedulerStartup hold the
 * schedules that are actually running. Each change is written to the manager, mirrored in the
 * scheduler and then reloaded through LoadData. IsStopSchedules is true while the schedules count
 * as started, and every start or stop goes through ControlStartStopSchedules.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using ImportService.PRIVERIO;
using CommonServiceLocator;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.ExternalStore.Executor;
using Dalteren.ExternalStore.Scheduler;
using DalteRen.ImportService.Manager;
using Dalteren.transactions.UI.WinUI.Manager;
using QBService;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ImportAutomationViewModel : CommonAutomationViewModel
    {
        static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportAutomationViewModel));

        /// <summary>
        /// Holds the list LoadData last loaded, sorted newest first. StopSchedules walks this list,
        /// so it reflects the last load rather than the store.
        /// </summary>
        private List<ImportSchedule> m_importSchedule;

        public ICommand ScheduleCommand { get; private set; }

        public List<ImportSchedule> ImportSchedules
        {
            get { return m_importSchedule; }
            set { Set(() => ImportSchedules, ref m_importSchedule, value); }
        }

        public ImportAutomationViewModel()
        {
            ScheduleEditCommand = new RelayCommand<ImportSchedule>(OnScheduleEditCommand);
            ScheduleDeleteCommand = new RelayCommand<ImportSchedule>(OnScheduleDeleteCommand);
            ScheduleEnableCommand = new RelayCommand<ImportSchedule>(OnScheduleEnableCommand);
            RunNowCommand = new RelayCommand<ImportSchedule>(OnRunNowCommand);
            AuditCommand = new RelayCommand<ImportSchedule>(OnAuditCommand);
            ScheduleCommand = new RelayCommand(OnScheduleCommand);
            OpenFolderCommand = new RelayCommand<ImportSchedule>(OnOpenFolderCommand);
            ToggleStopStartSchedulesCommand = new RelayCommand(OnToggleStopStartSchedulesCommand);

            LoadData();
            // The start/stop control is shown only when stored schedules exist. Deleting the last
            // one hides it again.
            if (ImportScheduleManager.Instance.Count > 0)
                SchedulesStartStopControlVisibility = Visibility.Visible;
        }

        private void OnScheduleCommand()
        {
            LicenseInfo info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            if (info.Status == LicenseStatus.Licensed)
            {
                // Creation is blocked once the stored count reaches the licence limit. For
                // example, with a limit of 5, a count of 4 opens the dialog, but a count of 5
                // shows the limit alert.
                if (ImportScheduleManager.Instance.Count < info.AutomationLimit)
                {
                    new ImportScheduleViewModel(null).ShowDialog();
                    LoadData();
                }
                else
                {
                    UIManager.ShowPopupAlert(Resources.MaximumLimitReached, Resources.MaximumLimitReachedMessage, null);
                }
            }
            else
            {
                UIManager.ShowPopupAlert(Resources.SubscriptionError, Resources.AutomationNotAllowed, null);
            }
        }

        private void OnScheduleEditCommand(ImportSchedule importSchedule)
        {
            // Edits a fresh copy fetched by AutomationName rather than the grid item. The reload
            // then picks up whatever the dialog saved.
            new ImportScheduleViewModel(ImportScheduleManager.Instance.Get(importSchedule.AutomationName)).ShowDialog();
            LoadData();
        }

        private void OnScheduleDeleteCommand(ImportSchedule importSchedule)
        {
            RadWindow.Confirm(Resources.ScheduleDeleteConfirmation, (x, y) =>
            {
                if (y.DialogResult == true)
                {
                    try
                    {
                        // Removes the schedule from the store first, then from the scheduler by
                        // Id. If the last schedule goes, the scheduler is stopped and the
                        // start/stop control hidden.
                        ImportScheduleManager.Instance.Delete(importSchedule);
                        ImportScheduler.Instance.Delete(importSchedule.Id);
                        LoadData();
                        UIManager.ShowPopupAlert(Resources.Deleted, Resources.DeletedSuccessfully, null);
                        if (ImportScheduleManager.Instance.Count == 0)
                        {
                            ImportSchedulerStartup.StopSchedules();
                            SchedulesStartStopControlVisibility = Visibility.Collapsed;
                        }
                    }
                    catch (Exception ex)
                    {
                        UIManager.ShowPopupAlert(Resources.Error, ex.Message, null);
                        LOG.Error(ex);
                    }
                }
            });
        }

        private void LoadData()
        {
            // ShowBusy is set on the calling thread and cleared at the end of the background task.
            ShowBusy = true;
            RunTaskInBackground(() =>
            {
                ImportSchedules = ImportScheduleManager.Instance.GetAll().OrderByDescending(x => x.ScheduleCreatedTime).ToList();
                // The scheduler counts as started if any loaded schedule is enabled.
                IsStopSchedules = ImportSchedules.Any(x => x.Enabled == true);

                // Serial numbers follow the newest-first order, so the newest schedule gets 1.
                // Only one-time and cron schedules get a new Summary; others keep the Summary they
                // had.
                int serialNo = 1;
                foreach (ImportSchedule item in ImportSchedules)
                {
                    item.SerialNO = serialNo++;
                    if (item.Frequency == Constants.FrequencyOnce)
                    {
                        item.Summary = string.Format("One Time");
                    }
                    else if (item.Frequency == Constants.FrequencyCron)
                    {
                        item.Summary = string.Format("Cron: {0}", item.CronExpression);
                    }
                }
                // Raised again because the items were changed after ImportSchedules was assigned.
                RaisePropertyChanged(() => ImportSchedules);
                ShowBusy = false;
            }, null);
        }

        private void OnScheduleEnableCommand(ImportSchedule importSchedule)
        {
            try
            {
                ProcessEnable(importSchedule);
                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully, null);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message, null);
                LOG.Error(ex);
            }
        }

        private void ProcessEnable(ImportSchedule importSchedule)
        {
            // Copies only the Enabled flag onto the stored copy and saves it. When enabling while
            // the scheduler is stopped, the whole scheduler is started instead of adding this one
            // schedule. When disabling, it is removed by Id.
            ImportSchedule tempImportSchedule = ImportScheduleManager.Instance.Get(importSchedule.AutomationName);
            tempImportSchedule.Enabled = importSchedule.Enabled;
            ImportScheduleManager.Instance.Update(tempImportSchedule);
            if (importSchedule.Enabled)
            {
                if (!IsStopSchedules)
                {
                    ControlStartStopSchedules(false);
                }
                else
                {
                    ImportScheduler.Instance.Add(tempImportSchedule);
                }
            }
            else
            {
                ImportScheduler.Instance.Delete(tempImportSchedule.Id);
            }
        }

        private void OnOpenFolderCommand(ImportSchedule importSchedule)
        {
            try
            {
                Process.Start(importSchedule.Folder);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message, null);
                LOG.Error(ex);
            }
        }

        private void OnRunNowCommand(ImportSchedule importSchedule)
        {
            if (ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT))
            {
                if (QBSessionManager.ConnectedCompanyFile() == null)
                    QBSessionManager.OpenQBConnection();

                // Runs only when the connected company file equals the schedule's CompanyFilePath.
                // If no file was open, a connection is attempted first; any other company file
                // shows the CannotRunNow alert. The scheduler is started, if stopped, before the
                // schedule is queued.
                if (QBSessionManager.ConnectedCompanyFile() == importSchedule.CompanyFilePath)
                {
                    if (!IsStopSchedules)
                        ControlStartStopSchedules(false);
                    ImportActionExecutor.Instance.AddImportRunNowScheduleQueue(importSchedule);
                }
                else
                {
                    UIManager.ShowPopupAlert(Resources.Infomation, Resources.CannotRunNow, null);
                }
            }
        }

        private void OnAuditCommand(ImportSchedule importSchedule)
        {
            // Audits the stored copy so that logs written since the last reload are included.
            ImportSchedule currentImportSchedule = ImportScheduleManager.Instance.Get(importSchedule.AutomationName);
            if (currentImportSchedule.Logs != null && currentImportSchedule.Logs.Count > 0)
            {
                new ImportAuditViewModel(currentImportSchedule).ShowDialog();
            }
            else
            {
                UIManager.ShowPopupAlert(Resources.AuditHeader, Resources.AuditMessage, null);
            }
        }

        #region schedule start and stop

        public static void StartSchedules()
        {
            AsyncManager.RunTaskBackground(100, () => ImportSchedulerStartup.LoadSchedules());
        }

        public void CancelSchdules()
        {
            ControlStartStopSchedules(true);
        }

        public void OnToggleStopStartSchedulesCommand()
        {
            // Passes the current flag, so a started state (true) stops the schedules and a stopped
            // state (false) starts them.
            ControlStartStopSchedules(m_isStopSchedules);
        }

        private void ControlStartStopSchedules(bool stopSchedules)
        {
            if (stopSchedules)
            {
                // Stops and disables every schedule before the flag is cleared and the busy state
                // reset. The user is notified last.
                StopSchedules();
                IsStopSchedules = false;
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
            // After the scheduler is stopped, each listed schedule is set to disabled.
            // ProcessEnable then saves that and removes it from the scheduler. An exception ends
            // the loop, so the schedules after it keep their state, and the error is shown and
            // logged.
            ImportSchedulerStartup.StopSchedules();

            try
            {
                m_importSchedule.ForEach(schedule =>
                {
                    schedule.Enabled = false;
                    ProcessEnable(schedule);
                });

                LoadData();
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message, null);
                LOG.Error(ex);
            }
        }

        #endregion
    }
}
