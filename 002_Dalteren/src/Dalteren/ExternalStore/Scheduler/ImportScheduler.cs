/*
 * Wraps one Quartz scheduler that fires ImportJob on each enabled import schedule's cron
 * expression. Init builds the scheduler, Start and Stop run and shut it down, and Add registers a
 * job and trigger keyed by the schedule Id in the "export" group, which Delete also uses. Add and
 * Delete need Init to have run, or the call fails and is only logged.
 */
using Dalteren.Common;
using ImportService.PRIVERIO;
using Quartz;
using Quartz.Impl;
using Dalteren.ExternalStore.Executor;
using System;
using System.Collections.Specialized;

namespace Dalteren.ExternalStore.Scheduler
{
  public class ImportScheduler
  {
    #region variables

    private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportScheduler));
    private IScheduler m_scheduler;

    #endregion variables

    #region properties

    private static ImportScheduler s_scheduler;

    public static ImportScheduler Instance
    {
      get
      {
        if (s_scheduler == null)
          s_scheduler = new ImportScheduler();

        return s_scheduler;
      }
    }

    #endregion properties

    public void Init()
    {
      try
      {

        // The argument 1 only presizes the collection; no properties are added.
        NameValueCollection schedulerProperties = new NameValueCollection(1);

        StdSchedulerFactory factory = new StdSchedulerFactory(schedulerProperties);

        m_scheduler = factory.GetScheduler().GetAwaiter().GetResult();

      }
      catch (Exception ex)
      {
        LOG.Error(ex);
      }
    }

    public void Start()
    {
      try
      {
        // If Init failed, m_scheduler is null and the ?. makes Start do nothing.
        m_scheduler?.Start().GetAwaiter().GetResult();
      }
      catch (Exception ex)
      {
        LOG.Error(ex);
      }
    }

    public void Stop()
    {
      try
      {
        m_scheduler?.Shutdown().GetAwaiter().GetResult();
      }
      catch (Exception ex)
      {
        LOG.Error(ex);
      }
    }

    public void Cancel(string jobName)
    {

    }

    public void Delete(string jobName)
    {
      try
      {
        if (!m_scheduler.IsShutdown)
          m_scheduler.DeleteJob(new JobKey(jobName, "export")).GetAwaiter().GetResult();
      }
      catch (Exception ex)
      {
        LOG.Error(ex);
      }
    }

    public void Add(ImportSchedule schedule)
    {
      try
      {
        if (schedule.Enabled)
        {
          JobDataMap jobDataMap = new JobDataMap();
          jobDataMap.Add("schedule", schedule);

          var job = JobBuilder.Create<ImportJob>()
          .WithIdentity(schedule.Id, "export")
          .SetJobData(jobDataMap)
          .Build();

          var trigger = TriggerBuilder.Create()
          .WithIdentity(schedule.Id + "_trigger", "export")
          .WithCronSchedule(schedule.Frequency == "Hourly"? 
                string.Format(schedule.CronExpression, (DateTime.Now.Minute + 59) % 60)
                : schedule.CronExpression)
          .Build();

          // Quartz throws if a job with this Id already exists in the group; the exception is
          // caught below and only logged.
          m_scheduler.ScheduleJob(job, trigger).GetAwaiter().GetResult();
        }
      }
      catch (Exception ex)
      {
        LOG.Error(ex);
      }
    }
  }
}
