/*
 * Holds the state of one delete run: success, error and processed counts, results per id, a stop
 * flag and a delay. InitJob registers the job in MemoryCache.Default under its JobId and writes a
 * binary copy through file persistence. FetchJob looks in the cache first and then in the file.
 * Counters change under syncLock, so concurrent batch tasks add up consistently. StopDelete sets
 * the flag that OrchestrateImport checks before each call, and StopRoutine saves the final state
 * and closes the logger.
 */
using PRIVERIO.Job;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Runtime.CompilerServices;

namespace DeleteService.PRIVERIO
{
    [Serializable]
    public class DeleteJob : Job
    {
        private static FilePersistenceService _filePersistence = new FilePersistenceService();
        private static string FILE_GROUP = "DeleteJob";

        private object syncLock = new object();

        public bool IsStopped { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        public int Delay { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public Dictionary<string, ResponseStatus> JobResult { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        /// <summary>
        /// The type of the transaction each id names where it differs from EntityType, else null.
        /// </summary>
        public Dictionary<string, EntityType> TxnTypes { get; set; }

        public static MemoryCache _memoryCache = MemoryCache.Default;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DeleteJob InitJob(int totalCount, EntityType entityType, JobContext jobContext)
        {
            var job = new DeleteJob();
            // The id is a local timestamp down to ten-thousandths of a second. Two jobs created
            // within the same tick get the same id, and MemoryCache.Add then returns false and
            // keeps the earlier entry.
            job.JobId = DateTime.Now.ToString("yyyy-MM-dd-HHmmss-ffff");
            job.TotalCount = totalCount;
            job.JobResult = new Dictionary<string, ResponseStatus>();
            job.EntityType = entityType;
            if (jobContext != null)
                JobLogger.InitLog(job.JobId, jobContext.LogLevel.ToString());
            else
                JobLogger.InitLog(job.JobId, "INFO");

            job.Delay = jobContext != null ? jobContext.Delay : 0;
            _filePersistence.Clean(FILE_GROUP, 4);
            _filePersistence.AddBinaryFile(FILE_GROUP, job.JobId, job);
            // The cache holds this same instance, so FetchJob callers see live counters. The file
            // copy reflects the state at the moment of each AddBinaryFile call.
            _memoryCache.Add(job.JobId, job, null);
            return job;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DeleteJob FetchJob(string jobId)
        {
            var job = (DeleteJob)_memoryCache.Get(jobId);
            if (job == null)
                job = (DeleteJob)_filePersistence.GetBinaryFile(FILE_GROUP, jobId);
            return job;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementSuccessCount(int count)
        {
            // Every success or error increment also raises ProcessedCount, so ProcessedCount stays
            // equal to SuccessCount plus ErrorCount as long as only these two methods change them.
            lock (syncLock)
            {
                SuccessCount += count;
                ProcessedCount += count;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementErrorCount(int count)
        {
            lock (syncLock)
            {
                ErrorCount += count;
                ProcessedCount += count;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopDelete()
        {
            lock (syncLock)
            {
                // The job is saved again so a copy reloaded from file also reads as stopped.
                IsStopped = true;
                _filePersistence.AddBinaryFile(FILE_GROUP, JobId, this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopRoutine(DeleteJob job)
        {
            _filePersistence.AddBinaryFile(FILE_GROUP, job.JobId, job);
            JobLogger.Close();
        }
    }
}
