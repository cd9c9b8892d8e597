/*
 * Quartz job that reads the ExportSchedule stored under "schedule" in its job data and queues it
 * on the shared ExportActionExecutor, only logging any failure.
 */
using ExportService.PRIVERIO;
using Quartz;
using Dalteren.Common;
using DalteRen.ExternalStore.Executor;
using System;

namespace Dalteren.ExternalStore.Scheduler
{
  public class ExportJob : IJob
  {
    #region variables
    private static SystemLogger LOG = SystemLogger.getLogger(typeof(ExportJob));
    #endregion variables

    public async System.Threading.Tasks.Task Execute(IJobExecutionContext context)
    {
      try
      {
        ExportSchedule schedule = (ExportSchedule)context.JobDetail.JobDataMap.Get("schedule");
        ExportActionExecutor.Instance.AddExportScheduleQueue(schedule);
      }
      catch (Exception ex)
      {
        LOG.Error(ex);
      }
    }
  }
}
