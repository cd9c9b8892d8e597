/*
 * Starts a bulk delete as a tracked job, then splits the ids into groups of ten and hands each
 * group to a batch orchestrator on a background task. The job is returned without waiting for the
 * work to finish. The other methods look the job up by its id to report progress, stop it, or
 * evict it from the job cache shared through DeleteJob.
 */
using DeleteService.PRIVERIO;
using DeleteService.Controller;
using QBService;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace DalteRen.DeleteService
{
    public class Deleter
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(Deleter));

        private static SystemLogger SYSLOG = SystemLogger.getLogger(typeof(Deleter));

        /// <summary>
        /// Example: 25 ids yield three groups of 10, 10 and 5 ids. The parallel loop, capped at
        /// three workers, only starts the tasks and does not await them. Exceptions thrown by the
        /// orchestrator happen inside those tasks and are not caught by the surrounding try.
        /// </summary>
        public static DeleteJob BulkDelete(EntityType entityType, string[] listIds, JobContext jobContext, Dictionary<string, EntityType> txnTypes = null)
        {
            var deleteJob = DeleteJob.InitJob(listIds.Count(), entityType , jobContext);
            deleteJob.TxnTypes = txnTypes;
            LOG.Info("Bulk Delete invoked for Job ID : {0} - {1} records : {2}", new Object[] { deleteJob.JobId, listIds.Length, string.Join(",", listIds) });

            QBDeleteManager qbDeleteMgr = new QBDeleteManager(QBDeleteService.GetQBDeleteManager().Invoke);
           
            // Groups by original index divided by ten, so ids keep their relative order within
            // each group.
            var groupIdsList = listIds.Select((s, i) => new { Value = s, Index = i })
          .GroupBy(x => x.Index / 10)
          .Select(grp => grp.Select(x => x.Value).ToArray())
          .ToArray();
            var batchOrchestrator = BatchDeleteController.GetBatchOrchestrator();
            Parallel.ForEach(groupIdsList, new ParallelOptions { MaxDegreeOfParallelism = 3 }, splitId => {
                try
                {
                    System.Threading.Tasks.Task task = System.Threading.Tasks.Task.Factory.StartNew(() => batchOrchestrator.Invoke(deleteJob, splitId));
                }
                catch (Exception ex)
                {
                    LOG.Error("Error While Bulk Delete Creation : ", ex, null);
                }
            });
            
            // Callers get the job while its batches may still be running and poll FetchProgress
            // with its id.
            return deleteJob;
        }

        /// <summary>
        /// Reports the processed count of the cached job, widened to double.
        /// </summary>
        public static double FetchProgress(string jobId)
        {
            DeleteJob deleteJob = DeleteJob.FetchJob(jobId);
            return deleteJob.ProcessedCount;
        }

        /// <summary>
        /// Removes the job from DeleteJob's shared memory cache by id; the running tasks are not
        /// stopped by this call.
        /// </summary>
        public static void RemoveJob(String jobId)
        {
            DeleteJob._memoryCache.Remove(jobId);
        }

        /// <summary>
        /// Delegates the stop to the cached job itself and then logs the job id.
        /// </summary>
        public static void StopDelete(string jobId)
        {
            DeleteJob deleteJob = DeleteJob.FetchJob(jobId);
            deleteJob.StopDelete();
            LOG.Info("In StopDelete : Bulk Delete stopped for Job ID {0} of type", new Object[] { deleteJob.JobId });
        }
    }
}
