/*
 * Wraps the Quartz scheduler as one shared instance that registers export schedules as
 * cron-triggered ExportJob jobs. Init must run first to obtain the scheduler, and Start must run
 * before any trigger fires. Jobs are keyed by the schedule Id in the "DEFAULT" group, so Delete
 * removes the job added for the same Id. Every Quartz call is wrapped so failures are logged
 * rather than thrown to the caller.
 */
using System;
using System.Runtime.CompilerServices;

using Quartz;
using Quartz.Impl;

using Dalteren.Common;
using ExportService.PRIVERIO;

namespace Dalteren.ExternalStore.Scheduler
{
    public class Scheduler
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(Scheduler));

        private IScheduler m_scheduler;
        private static Scheduler s_scheduler;

        public static Scheduler Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (s_scheduler == null)
                {
                    s_scheduler = new Scheduler();
                }
                return s_scheduler;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
            try
            {
                // If this throws, m_scheduler stays null, and Start and Stop then do nothing
                // through the null-conditional calls.
                m_scheduler = StdSchedulerFactory.GetDefaultScheduler();
            }
            catch(Exception ex)
            {
                LOG.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            try
            {
                m_scheduler?.Start();
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            try
            {
                m_scheduler?.Shutdown();
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel(string jobName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Delete(string jobName)
        {
            try
            {
                // Once the scheduler is shut down, deletion is skipped. Otherwise, Quartz removes
                // the job together with its triggers.
                if (!m_scheduler.IsShutdown)
                {
                    m_scheduler.DeleteJob(new JobKey(jobName, "DEFAULT"));
                }
            }
            catch(Exception ex)
            {
                LOG.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(ExportSchedule schedule)
        {
            try
            {
                // Disabled schedules are not registered at all.
                if (schedule.Enabled)
                {
                    var JobDataMap = new JobDataMap();
                    // ExportJob gets the schedule object through this map entry when it fires.
                    JobDataMap.Add("export_schedule", schedule);

                    var job = JobBuilder.Create<ExportJob>()
                      .WithIdentity(schedule.Id, "DEFAULT")
                      .SetJobData(JobDataMap)
                      .Build();

                    // For Id "daily", the trigger key is "daily_Trigger". An invalid
                    // CronExpression throws here, is logged, and leaves nothing scheduled.
                    var trigger = TriggerBuilder.Create()
                        .WithIdentity(schedule.Id + "_Trigger", "DEFAULT")
                        .WithCronSchedule(schedule.CronExpression)
                        .Build();

                    // Quartz rejects a job whose key already exists. Re-adding the same Id
                    // therefore fails and is logged unless Delete ran first.
                    m_scheduler.ScheduleJob(job, trigger);
                }
            }
            catch(Exception ex)
            {
                LOG.Error(ex);
            }            
        }
    }
}
