/*
 * Wraps Quartz's default scheduler to fire ExportJob for each enabled export schedule on its cron
 * expression. Init fetches the scheduler, Start and Stop run and shut it down, and Add registers a
 * job and trigger named from the schedule Id in the "default" group, the group Delete uses to
 * remove a job by name. Failures are logged, not rethrown.
 */
using ExportService.PRIVERIO;
using Dalteren.Common;
using Quartz;
using Quartz.Impl;
using Dalteren.ExternalStore.Executor;
using System;

namespace Dalteren.ExternalStore.Scheduler
{
    public class Scheduler
    {
    #region variables

    private static SystemLogger LOG = SystemLogger.getLogger(typeof(Scheduler));
    private IScheduler m_scheduler;
    private IScheduler m_scheduler1;

    #endregion variables

    #region properties

    private static Scheduler s_scheduler;

    public static Scheduler Instance
    {
      get
      {
        if (s_scheduler == null)
          s_scheduler = new Scheduler();

        return s_scheduler;
      }
    }

    #endregion properties

    public void Init()
    {
      try
      {

        m_scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
        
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
        // This check skips DeleteJob once Stop has shut the scheduler down.
        if (!m_scheduler.IsShutdown)
          m_scheduler.DeleteJob(new JobKey(jobName, "default")).GetAwaiter().GetResult();
      }
      catch (Exception ex)
      {
        LOG.Error(ex);
      }
    }

    public void Add(ExportService.PRIVERIO.ExportSchedule schedule)
    {
      try
      {
        if (schedule.Enabled)
        {
          JobDataMap jobDataMap = new JobDataMap();
          jobDataMap.Add("schedule", schedule);

          var job = JobBuilder.Create<ExportJob>()
          .WithIdentity(schedule.Id, "default")
          .SetJobData(jobDataMap)
          .Build();

          var trigger = TriggerBuilder.Create()
          .WithIdentity(schedule.Id + "_trigger", "default")
          .WithCronSchedule(schedule.CronExpression)
          .Build();
          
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
