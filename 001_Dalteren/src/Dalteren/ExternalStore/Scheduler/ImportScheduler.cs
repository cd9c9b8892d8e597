/*
 * Turns enabled import schedules into Quartz cron jobs. When a job fires, it hands the stored
 * schedule to an executor queue, so only queuing happens on the Quartz thread. ImportScheduler is
 * a single instance built on first access and wraps one IScheduler: Init must run first to create
 * it, Start begins firing and Stop shuts it down. Add stores the schedule in the job data under
 * "import_schedule", and ImportJob reads it back from there. Jobs and triggers live in group
 * "group1" and are keyed by the schedule Id.
 */
using System;
using System.Collections.Specialized;

using Quartz;
using Quartz.Impl;
using Quartz.Impl.Triggers;
using Quartz.Impl.Calendar;
using Dalteren.Common;
using ImportService.PRIVERIO;

namespace Dalteren.ExternalStore.Scheduler
{
    /// <summary>
    /// Quartz job that takes the ExportSchedule stored under "export_schedule" in its job data and
    /// queues it on ExportActionExecutor.
    /// </summary>
    public class ExportJob : IJob
    {
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(ExportJob));
        #region public methods
        public void Execute(IJobExecutionContext context)
        {
            try
            {

                    var exportSchedule = (ExportService.PRIVERIO.ExportSchedule)context.JobDetail.JobDataMap.Get("export_schedule");
                    DalteRen.ExternalStore.Executor.ExportActionExecutor.Instance.AddExportScheduleQueue(exportSchedule);

            }
            catch (Exception e)
            {
                // Exceptions, such as a failed cast, are logged and swallowed, so the failure
                // never reaches Quartz.
                LOG.Error(e);
            }
        }
        #endregion

    }
    public class ImportJob : IJob
    {
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(ImportJob));
        #region public methods
        public void Execute(IJobExecutionContext context)
        {
            try
            {

                // Reads the object that Add stored, under the same key, so the two keys must stay
                // in step.
                var importSchedule = (ImportService.PRIVERIO.ImportSchedule)context.JobDetail.JobDataMap.Get("import_schedule");
                Dalteren.ExternalStore.Executor.ImportActionExecutor.Instance.AddImportScheduleQueue(importSchedule);

            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }
        #endregion

    }
    public class ImportScheduler
    {
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(ImportScheduler));
        /// <summary>
        /// Stays null until Init succeeds; Start and Stop check for that, while Delete and Add fall
        /// into their catch blocks.
        /// </summary>
        private IScheduler m_scheduler = null;
        
        private static ImportScheduler s_scheduler = null;

        public static ImportScheduler Instance
        {
            get
            {
                if (s_scheduler == null)
                    s_scheduler = new ImportScheduler();

                return s_scheduler;
            }
        }
        #region public methods

        public void Init()
        {
            try
            {
                StdSchedulerFactory factory = new StdSchedulerFactory(new NameValueCollection(1));
                m_scheduler = factory.GetScheduler();
                                                       
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }

        public void Start()
        {
            try
            {
                if (m_scheduler != null)
                    m_scheduler.Start();
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }

        public void Stop()
        {
            try
            {
                if (m_scheduler != null)
                    m_scheduler.Shutdown();
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }

        public void Cancel(string jobName)
        {

 
        }

        public void Delete(string jobName)
        {
            try
            {
                // jobName must be the schedule Id that Add used, because job keys are built from
                // the Id in group "group1".
                if (!m_scheduler.IsShutdown)
                {
                    m_scheduler.DeleteJob(new JobKey(jobName, "group1"));
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }

        public void Add(ImportSchedule schedule)
        {
            try
            {
                // Disabled schedules are skipped silently and nothing is scheduled for them.
                if (schedule.Enabled)
                {
                    JobDataMap jobData = new JobDataMap();
                    jobData.Add("import_schedule", schedule);
                    IJobDetail job = JobBuilder.Create<ImportJob>()
                         .WithIdentity(schedule.Id, "group1")
                         .SetJobData(jobData)
                         .Build();

                    var cronExpression = schedule.CronExpression;

                    // For "Daily" schedules the stored expression is a format string whose {0}
                    // receives the minute before the current one: at minute 25 it gets (25 + 59) %
                    // 60 = 24, and at minute 0 it gets 59.
                    if (schedule.Frequency == "Daily")
                    {
                        var minute = (DateTime.Now.Minute + 59) % 60;
                        cronExpression = string.Format(schedule.CronExpression, minute);
                    }

                    ITrigger trigger = TriggerBuilder.Create()
                      .WithIdentity(schedule.Id + "_trigger", "group1")
                      .WithCronSchedule(cronExpression)
                      .Build();

                    // Quartz rejects a job key that already exists, so adding the same schedule Id
                    // twice without Delete ends in the catch below.
                    m_scheduler.ScheduleJob(job, trigger);

                }
                
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
        }
        #endregion

    }
}
