/*
 * Lists the saved import schedules and lets the user create, edit, delete, enable, disable, run,
 * audit, or open the folder of each one, while also starting and stopping the scheduler as a
 * whole. After each change, LoadData reloads the list on a background task, numbering rows and
 * building summaries. A schedule lives in DalteRenImport and, when active, is registered with
 * ImportScheduler, so enable, disable and delete touch both. The m_isStopSchedules flag, set
 * through IsStopSchedules, is true while schedules run. Enabling or running a schedule while it is
 * false starts the whole scheduler first.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using Dalteren.ExternalStore.Executor;
using Dalteren.ExternalStore.Scheduler;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using ImportService;
using CommonServiceLocator;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using DalteRenImport = DalteRen.ImportService.Manager.ImportScheduleManager;
using PRIVERIOImportSchedule = ImportService.PRIVERIO.ImportSchedule;
using Telerik.Windows.Controls;
using System.Diagnostics;
using System;
using System.Windows;
using System.Web;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ImportAutomationViewModel : CommonAutomationViewModel
    {
        private static Dalteren.Common.SystemLogger LOG = Dalteren.Common.SystemLogger.getLogger(typeof(ImportAutomationViewModel));
        /// <summary>
        /// Holds the list from the latest LoadData; StopSchedules iterates it directly.
        /// </summary>
        private List<PRIVERIOImportSchedule> m_importSchedule;

        public ICommand ScheduleCommand { get; private set; }

        public ImportAutomationViewModel()
        {
            ScheduleEditCommand = new RelayCommand<PRIVERIOImportSchedule>(OnScheduleEditCommand);
            ScheduleDeleteCommand = new RelayCommand<PRIVERIOImportSchedule>(OnScheduleDeleteCommand);
            ScheduleEnableCommand = new RelayCommand<PRIVERIOImportSchedule>(OnScheduleEnableCommand);
            RunNowCommand = new RelayCommand<PRIVERIOImportSchedule>(OnRunNowCommand);
            AuditCommand = new RelayCommand<PRIVERIOImportSchedule>(OnAuditCommand);
            ScheduleCommand = new RelayCommand(OnScheduleCommand);
            OpenFolderCommand = new RelayCommand<PRIVERIOImportSchedule>(OnOpenFolderCommand);
            ToggleStopStartSchedulesCommand = new RelayCommand(OnToggleStopStartSchedulesCommand);

            LoadData();

            // This only ever shows the start/stop control, and only when at least one schedule
            // exists.
            if(DalteRen.ImportService.Manager.ImportScheduleManager.Instance.Count > 0)
            {
                SchedulesStartStopControlVisibility = System.Windows.Visibility.Visible;
            }
        }

        private void OnScheduleCommand()
        {
            
                // Creating a schedule needs a licensed subscription and a count below
                // AutomationLimit; with a limit of 5, four existing schedules allow a new one,
                // while five show the limit alert.
                LicenseInfo lInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                if (lInfo.Status == LicenseStatus.Licensed)
                {
                    if (DalteRenImport.Instance.Count < lInfo.AutomationLimit)
                    {
                        ImportScheduleViewModel vm = new ImportScheduleViewModel(null /* new schedule */);
                        vm.ShowDialog();
                        // The list is reloaded after the dialog call so a new schedule appears; it
                        // reloads even if nothing was saved.
                        LoadData();
                    }
                    else
                    {
                        UIManager.ShowPopupAlert(Resources.MaximumLimitReached, Resources.MaximumLimitReachedMessage);
                    }
                }
                else
                {
                    UIManager.ShowPopupAlert(Resources.SubscriptionError, Resources.AutomationNotAllowed);
                }
            
           
        }

        

        public List<PRIVERIOImportSchedule> ImportSchedules
        {
            get { return m_importSchedule; }
            set { Set(() => ImportSchedules, ref m_importSchedule, value); }
        }

        private void OnScheduleEditCommand(PRIVERIOImportSchedule importSchedule)
        {
            // The schedule is looked up again in DalteRenImport by AutomationName instead of
            // passing the row object to the dialog.
            ImportScheduleViewModel vm = new ImportScheduleViewModel(DalteRen.ImportService.Manager.ImportScheduleManager.Instance.Get(importSchedule.AutomationName));
            vm.ShowDialog();
            LoadData();
        }

        private void OnScheduleDeleteCommand(PRIVERIOImportSchedule importSchedule)
        {
            // Deletion runs in the confirmation callback only when DialogResult is true;
            // cancelling or closing the prompt changes nothing.
            RadWindow.Confirm(Resources.ScheduleDeleteConfirmation, (x, y) =>
            {
                if (y.DialogResult == true)
                {
                    try
                    {
                        // The schedule is removed from the saved store and, keyed by Id, from the
                        // scheduler.
                        DalteRenImport.Instance.Delete(importSchedule);
                        ImportScheduler.Instance.Delete(importSchedule.Id);
                        LoadData();

                        UIManager.ShowPopupAlert(Resources.Deleted, Resources.DeletedSuccessfully);

                        //stop schedules if no schedule exists
                        if(DalteRenImport.Instance.Count == 0)
                        {
                            ImportSchedulerStartup.StopSchedules();
                            // Hiding the control mirrors the constructor, which shows it only when
                            // schedules exist.
                            SchedulesStartStopControlVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                        LOG.Error(ex);
                    }
                }
            });
        }

        private void LoadData()
        {
            ShowBusy = true;
            RunTaskInBackground(() =>
            {
                // Newest schedules come first, sorted by ScheduleCreatedTime descending.
                ImportSchedules = DalteRenImport.Instance.GetAll().OrderByDescending(x => x.ScheduleCreatedTime).ToList();

                // Any enabled schedule marks schedules as running; three schedules with one
                // enabled gives true, and an empty list gives false.
                IsStopSchedules = ImportSchedules.Any(x => x.Enabled);

                // Rows are numbered from 1 in display order, so the newest schedule gets SerialNO
                // 1.
                int i = 1;
                foreach (var schedule in ImportSchedules)
                {
                    schedule.SerialNO = i;
                    i = i + 1;

                    if (schedule.Frequency == "Interval")
                    {
                        // CronExpression "5" with Frequency "Interval" yields "Execute every 5
                        // Interval"; other frequencies keep whatever Summary they already had.
                        schedule.Summary = string.Format("Execute every {0} {1}", schedule.CronExpression, schedule.Frequency);
                    }
                    else if (schedule.Frequency == "Advanced")
                    {
                        schedule.Summary = string.Format("Execute at {0} Cron Expression", schedule.CronExpression);
                    }
                }

                // Raised again because the setter's notification fired before SerialNO and Summary
                // were filled in, so bindings re-read the list after those edits.
                RaisePropertyChanged(() => ImportSchedules);
                ShowBusy = false;
            });
        }

        private void OnScheduleEnableCommand(PRIVERIOImportSchedule importSchedule)
        {
            try
            {
                ProcessEnable(importSchedule);

                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }

        private void ProcessEnable(PRIVERIOImportSchedule importSchedule)
        {
            // Only the Enabled flag is copied from the row onto the stored schedule, so no other
            // unsaved row values are written by Update.
            PRIVERIOImportSchedule cloneSchedule = DalteRenImport.Instance.Get(importSchedule.AutomationName);
            
            cloneSchedule.Enabled = importSchedule.Enabled;

            DalteRenImport.Instance.Update(cloneSchedule);

            // If schedules are stopped, enabling starts the whole scheduler instead of adding this
            // one; if they run, the schedule is added directly. Disabling removes it from the
            // scheduler by Id.
            if (importSchedule.Enabled)
            {
                if (!m_isStopSchedules)
                    ControlStartStopSchedules(false);
                else
                    ImportScheduler.Instance.Add(cloneSchedule);               
            }
            else
            {
                ImportScheduler.Instance.Delete(cloneSchedule.Id);
            }
        }

        private void OnOpenFolderCommand(PRIVERIOImportSchedule importSchedule)
        {
            try
            {
                // A missing or invalid folder makes Process.Start throw; the error is shown and
                // logged.
                System.Diagnostics.Process.Start(importSchedule.Folder);
            }
            catch (System.Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }

        private void OnRunNowCommand(PRIVERIOImportSchedule importSchedule)
        {
            // Run now needs the import license check to pass and a session whose connected company
            // file equals the schedule's CompanyFilePath; if no file is connected, a connection is
            // opened first.
            if (ExcelTransactionsLicenseManager.CheckLicense(Dalteren.PRIVERIO.JobType.IMPORT))
            {
                if (QBSessionManager.ConnectedCompanyFile() == null)
                {
                    QBSessionManager.OpenQBConnection();
                }

                if (QBSessionManager.ConnectedCompanyFile() == importSchedule.CompanyFilePath)
                {
                    // A stopped scheduler is started before the schedule is queued, so the run-now
                    // request is not left waiting on a stopped scheduler.
                    if (!m_isStopSchedules)
                    {
                        ControlStartStopSchedules(false);
                    }

                    ImportActionExecutor.Instance.AddImportRunNowScheduleQueue(importSchedule);
                }
                else
                {
                    UIManager.ShowPopupAlert(Resources.Infomation, Resources.CannotRunNow);
                }
            }
        }

        private void OnAuditCommand(PRIVERIOImportSchedule importSchedule)
        {
            // Logs come from the stored schedule fetched by AutomationName; null or empty logs
            // show a message instead of an empty audit window.
            PRIVERIOImportSchedule cloneSchedule = DalteRenImport.Instance.Get(importSchedule.AutomationName);

            if (cloneSchedule.Logs != null && cloneSchedule.Logs.Count > 0)
            {
                ImportAuditViewModel vm = new ImportAuditViewModel(cloneSchedule);
                vm.ShowDialog();
            }
            else
            {
                UIManager.ShowPopupAlert(Resources.AuditHeader, Resources.AuditMessage);
            }
        }

        public static void StartSchedules()
        {
            // LoadSchedules runs through AsyncManager's background task rather than on the calling
            // thread.
            AsyncManager.RunTaskBackground(100, () =>
            {
                ImportSchedulerStartup.LoadSchedules();
            });
        }

        /// <summary>
        /// Stops schedules unconditionally, whatever the current state.
        /// </summary>
        public void CancelSchdules()
        {
            ControlStartStopSchedules(true);           
        }

        public void OnToggleStopStartSchedulesCommand()
        {
            // Passing the running flag makes this a toggle: true, meaning running, stops; false
            // starts.
            ControlStartStopSchedules(m_isStopSchedules);
        }

        private void ControlStartStopSchedules(bool stopSchedules)
        {
            // Stopping clears IsStopSchedules after the schedules are disabled; starting sets it
            // true right away, before the background load completes.
            if (stopSchedules)
            {
                StopSchedules();
                IsStopSchedules = false;
                SetBusy(false);
                CommonServiceLocator.ServiceLocator.Current.GetInstance<MainViewModel>().NotifyUser(Resources.SchedulesStopped);
            }
            else
            {
                StartSchedules();
                IsStopSchedules = true;
                CommonServiceLocator.ServiceLocator.Current.GetInstance<MainViewModel>().NotifyUser(Resources.ScheduleStarted);
            }
        }

        private void StopSchedules()
        {
            // The scheduler is stopped, then each listed schedule is disabled and saved through
            // ProcessEnable. Because Enabled is now false, ProcessEnable takes its Delete branch
            // and never calls back into ControlStartStopSchedules. A failure on one schedule skips
            // the remaining ones and the reload.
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
            catch (System.Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }
    }
}
