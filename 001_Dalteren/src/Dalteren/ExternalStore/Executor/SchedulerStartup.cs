/*
 * Starts and stops the scheduled-export machinery. LoadSchedules acts only when the subscription
 * status is Licensed. It prepares the scheduler singleton, registers every stored export schedule,
 * starts it, and then switches on the export executor's queue. StopSchedules reverses this by
 * stopping the scheduler, clearing the executor flag, and ending polling jobs when any are
 * running.
 */
using System.Windows;

using log4net;

using ExportService;
using DalteRen.ExportService.Manager;

using static Dalteren.Common.ServiceFactory;


namespace Dalteren.ExternalStore.Executor
{
    public class SchedulerStartup
    {

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LoadSchedules()
        {

            if (LicenseService.GetSubscriptionInfo().Status == Dalteren.Common.LicenseStatus.Licensed)
            {
                // Init runs before any schedule is added, and Start only runs after all of them
                // have been registered.
                Dalteren.ExternalStore.Scheduler.Scheduler.Instance.Init();
                ExportScheduleManager.Instance.GetAll().ForEach(exportSchedule => Dalteren.ExternalStore.Scheduler.Scheduler.Instance.Add(exportSchedule));
                Dalteren.ExternalStore.Scheduler.Scheduler.Instance.Start();
                // The flag is raised before the queue is executed, and StopSchedules lowers it
                // again.
                DalteRen.ExternalStore.Executor.ExportActionExecutor.Instance.RunSchedule = true;
                DalteRen.ExternalStore.Executor.ExportActionExecutor.Instance.ExecuteExportScheduleQueue();
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StopSchedules()
        {
            Dalteren.ExternalStore.Scheduler.Scheduler.Instance.Stop();
            DalteRen.ExternalStore.Executor.ExportActionExecutor.Instance.RunSchedule = false;

            // StopAllJobs is called only when the polling service reports running jobs.
            if (Dalteren.Platform.PollingService.Instance.HasRunningJobs)
            {
                Dalteren.Platform.PollingService.Instance.StopAllJobs();
            }
        }

    }
}
