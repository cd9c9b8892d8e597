/*
 * Starts and controls bulk deletions that run in the background and are tracked through a
 * DeleteJob. BulkDelete registers a job, splits the ids into batches of ten and hands each batch
 * to the batch orchestrator on its own task, returning the job at once; the other methods find
 * that job by its id.
 */
using DeleteService.PRIVERIO;
using log4net;
using QBService;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Security;
using System.Threading.Tasks;
using DeleteService.Controller;
using Dalteren.Common;

namespace DalteRen.DeleteService
{
    public class Deleter
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(Deleter));
        private static SystemLogger SYSLOG = SystemLogger.getLogger(typeof (Deleter));
        
        public static DeleteJob BulkDelete(EntityType entityType, string[] listIds, JobContext jobContext)
        {
            
            var deleteJob = DeleteJob.InitJob(listIds.Count(), entityType, jobContext);
            LOG.Info("Deletion process {0} with {1} entries - {2}", deleteJob.JobId, listIds.Length, string.Join(",", listIds));
            QBDeleteManager qbDelManager = new QBDeleteManager(QBDeleteService.GetQBDeleteManager().Invoke);
            
            // Groups ids by index / 10, so 25 ids become batches of 10, 10 and 5; an empty array
            // gives no batches.
            var listGroups = listIds.Select((s, i) => new {Value = s, Index = i}).GroupBy(x => x.Index / 10)
                .Select(grp => grp.Select(x => x.Value).ToArray()).ToArray();
            
            var batchOrchestrator = BatchDeleteController.GetBatchOrchestrator();
            // The limit of 3 only bounds the StartNew calls; BulkDelete does not wait for the
            // batch tasks.
            Parallel.ForEach(listGroups, new ParallelOptions { MaxDegreeOfParallelism = 3 }, (splitId) =>
                {
                    // Only a failure to start the task is caught here; exceptions inside
                    // batchOrchestrator stay in the task.
                    try
                    {
                        Task orchestratorThread = Task.Factory.StartNew(() => { batchOrchestrator(deleteJob, splitId); });
                    }
                    catch (Exception ex)
                    {
                        LOG.Error("Batch Orchestrator throws exception", ex, null);
                    }
                });
            
            return deleteJob;
        }

        /// <summary>
        /// Returns the processed count itself, not a fraction of the total.
        /// </summary>
        public static double FetchProgress(String jobId)
        {
            var job = DeleteJob.FetchJob(jobId);
            double progress = job.ProcessedCount;
            return progress;
        }

        public static void RemoveJob(String jobId)
        {
            DeleteJob._memoryCache.Remove(jobId);
        }

        public static void StopDelete(String jobId)
        {
            DeleteJob delJob = DeleteJob.FetchJob(jobId);
            delJob.StopDelete();
            LOG.Info("{0} Stop deleting process!!!", delJob.JobId);
        }
    }
}
