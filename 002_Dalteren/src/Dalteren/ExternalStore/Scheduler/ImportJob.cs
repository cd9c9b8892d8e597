/*
 * Quartz job that reads the ImportSchedule stored under "schedule" in its job data and enqueues it
 * on the shared ImportActionExecutor, whose loop runs it later; failures are only logged.
 */
using ImportService.PRIVERIO;
using Dalteren.Common;
using Dalteren.ExternalStore.Executor;
using Quartz;
using System;

namespace Dalteren.ExternalStore.Scheduler
{
  public class ImportJob : IJob
  {
    #region variables
    private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportJob));
    #endregion variables

    public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
    {
      try
      {
        ImportSchedule schedule = (ImportSchedule)context.JobDetail.JobDataMap.Get("schedule");
        ImportActionExecutor.Instance.AddImportScheduleQueue(schedule);
      }
      catch (Exception ex)
      {
        LOG.Error(ex);
      }
    }
  }
}
