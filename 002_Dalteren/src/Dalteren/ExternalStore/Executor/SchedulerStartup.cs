/*
 * Starts and stops export scheduling. Loading happens only when the license status is Licensed,
 * while stopping has no such check. LoadSchedules initialises the scheduler, registers every
 * stored export schedule, starts it, then enables and runs the export queue executor.
 * StopSchedules stops the scheduler, disables the executor and stops any running polling jobs.
 */
using Newtonsoft.Json;
using Dalteren.Common;
using Dalteren.ExternalStore.Scheduler;
using DalteRen.ExportService.Manager;
using DalteRen.ExternalStore.Executor;

namespace Dalteren.ExternalStore.Executor
{
    public class SchedulerStartup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LoadSchedules()
        {
            if (ServiceFactory.LicenseService.GetSubscriptionInfo().Status == LicenseStatus.Licensed)
            {
                Scheduler.Scheduler.Instance.Init();
                ExportScheduleManager.Instance.GetAll().ForEach(exportSchedule => Scheduler.Scheduler.Instance.Add(exportSchedule));

                Scheduler.Scheduler.Instance.Start();

                // RunSchedule is set before the queue is processed, and StopSchedules clears it
                // again.
                ExportActionExecutor.Instance.RunSchedule = true;
                ExportActionExecutor.Instance.ExecuteExportScheduleQueue();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StopSchedules()
        {
            Scheduler.Scheduler.Instance.Stop();

            ExportActionExecutor.Instance.RunSchedule = false;

            if (Dalteren.Platform.PollingService.Instance.HasRunningJobs) Dalteren.Platform.PollingService.Instance.StopAllJobs();
        }
    }
}
