/*
 * Starts and stops scheduled imports. LoadSchedules acts only when the subscription status is
 * Licensed: it initialises the scheduler, adds every stored schedule, starts it, then enables and
 * runs the executor's schedule queue. StopSchedules stops the scheduler, disables the executor,
 * and stops polling only when jobs are running.
 */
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
                // Add to scheduler
                ImportScheduler.Instance.Init();
                var schedules = ImportScheduleManager.Instance.GetAll();
                schedules.ForEach(importSchedule => ImportScheduler.Instance.Add(importSchedule));
                ImportScheduler.Instance.Start();

                ImportActionExecutor.Instance.RunSchedule = true;
                ImportActionExecutor.Instance.ExecuteImportScheduleQueue();
            }
        }

        public static void StopSchedules()
        {
            ImportScheduler.Instance.Stop();
            ImportActionExecutor.Instance.RunSchedule = false;
            if (PollingService.Instance.HasRunningJobs)
                PollingService.Instance.StopAllJobs();
        }
    }
}
