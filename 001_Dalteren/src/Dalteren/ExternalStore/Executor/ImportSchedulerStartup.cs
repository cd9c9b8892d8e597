/*
 * Starts and stops scheduled imports. LoadSchedules acts only when the subscription is licensed:
 * it initializes the scheduler, adds every stored schedule, starts it, enables the executor and
 * runs its queue. StopSchedules stops the scheduler, disables the executor and stops polled jobs
 * if any are running.
 */
using GalaSoft.MvvmLight.Ioc;
using Dalteren.Common;
using Dalteren.ExternalStore.Scheduler;
using Dalteren.Platform;
using DalteRen.ImportService.Manager;

namespace Dalteren.ExternalStore.Executor
{
    public class ImportSchedulerStartup
    {
        public static void LoadSchedules()
        {
            if (ServiceFactory.LicenseService.GetSubscriptionInfo().Status == LicenseStatus.Licensed)
            {
                ImportScheduler.Instance.Init();
                ImportScheduleManager.Instance
                   .GetAll()
                   .ForEach(importSchedule => ImportScheduler.Instance.Add(importSchedule));
                ImportScheduler.Instance.Start();
                // The flag is set before ExecuteImportScheduleQueue runs.
                ImportActionExecutor.Instance.RunSchedule = true;
                ImportActionExecutor.Instance.ExecuteImportScheduleQueue();
            }
        }

        /// <summary>
        /// Stop Dalteren PRIVERIO service internal queue
        /// </summary>
        public static void StopSchedules()
        {
            ImportScheduler.Instance.Stop();
            ImportActionExecutor.Instance.RunSchedule = false;
            if (PollingService.Instance.HasRunningJobs)
            {
                PollingService.Instance.StopAllJobs();
            }
        }

    }
}
