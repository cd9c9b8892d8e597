/*
 * Holds a delete job's state: counters, per-record results, stop flag and the delay between
 * batches. InitJob creates the job and stores it both in MemoryCache.Default and as a binary file.
 * FetchJob reads the cache first and falls back to the file. Counter updates and stopping share a
 * per-instance lock. OrchestrateImport reads IsStopped before each send and calls StopRoutine once
 * ProcessedCount reaches TotalCount, which saves the final state and closes the job log.
 */
using PRIVERIO.Job;
using DeleteService.Controller;
using QBService;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Runtime.CompilerServices;

namespace DeleteService.PRIVERIO
{
    /// <summary>
    /// Model to persist Job
    /// </summary>
    [Serializable]
    public class DeleteJob : global::PRIVERIO.Job.Job
    {
        private static FilePersistenceService _filePersistence = new FilePersistenceService();
        private static readonly string FILE_GROUP = "DeleteJob";
        /// <summary>
        /// Per-instance lock guarding the counters and the stop flag. JobResult is locked
        /// separately by its callers.
        /// </summary>
        private object syncLock = new object();
        public static MemoryCache _memoryCache = MemoryCache.Default;
        /// <summary>
        /// Determine Whether User Stop Job
        /// </summary>
        public bool IsStopped { get; private set; }
        /// <summary>
        /// Passed to Thread.Sleep after each batch in OrchestrateImport, so it is in milliseconds.
        /// </summary>
        public int Delay { get; set; }

        /// <summary>
        /// Keyed by record id; one entry per id, since Dictionary.Add throws on a repeat. It is not
        /// thread-safe, so callers lock on the dictionary itself.
        /// </summary>
        public Dictionary<string, ResponseStatus> JobResult { get; private set; }

        /// <summary>
        /// Initate new Job to Delete Data
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="entityType"></param>
        /// <param name="jobContext"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DeleteJob InitJob(int totalCount, EntityType entityType, JobContext jobContext)
        {
            // The id is the current local time down to ten-thousandths of a second. It serves as
            // the cache key, the file name and the log name.
            DeleteJob job = new DeleteJob { JobId = DateTime.Now.ToString("MMddyyHHmmssffff"), TotalCount = totalCount, JobResult = new Dictionary<string, ResponseStatus>(), EntityType = entityType };
            if (jobContext != null)
            {
                // Without a context the log level defaults to Debug and Delay stays 0.
                JobLogger.InitLog(job.JobId, jobContext.LogLevel.ToString());
            }
            else
            {
                JobLogger.InitLog(job.JobId, "Debug");
            }
            if (jobContext != null)
            {
                job.Delay = jobContext.Delay;
            }

            _filePersistence.Clean(FILE_GROUP, 4);
            _filePersistence.AddBinaryFile(FILE_GROUP, job.JobId, job);
            // The cached entry is the same instance later updated by batches. The file holds the
            // state only as of its last save.
            _memoryCache.Add(job.JobId, job, null);
            return job;
        }

        /// <summary>
        /// Get Job Instance By Job Id
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DeleteJob FetchJob(string jobId)
        {
            // MemoryCache.Get returns null for a missing key, which sends the lookup to the saved
            // file.
            DeleteJob job = (DeleteJob)_memoryCache.Get(jobId, null);
            if (job == null)
            {
                job = (DeleteJob)_filePersistence.GetBinaryFile(FILE_GROUP, jobId);
            }
            return job;
        }

        /// <summary>
        /// Increment Success Count
        /// </summary>
        /// <param name="count"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementSuccessCount(int count)
        {
            // Success and processed counts change together under the lock, so ProcessedCount stays
            // equal to SuccessCount plus ErrorCount.
            lock (syncLock)
            {
                SuccessCount += count;
                ProcessedCount += count;
            }
        }

        /// <summary>
        /// Increment Error Count
        /// </summary>
        /// <param name="count"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementErrorCount(int count)
        {
            lock (syncLock)
            {
                ErrorCount += count;
                ProcessedCount += count;
            }
        }

        /// <summary>
        /// Stop a inproccessing delete operation
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopDelete()
        {
            lock (syncLock)
            {
                IsStopped = true;
                // Saves the stopped state so that a job fetched from the file also shows the stop.
                _filePersistence.AddBinaryFile(FILE_GROUP, JobId, this);
            }
        }

        /// <summary>
        /// Stop routine
        /// </summary>
        /// <param name="job"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopRoutine(DeleteJob job)
        {
            // Saves final counts and results before the job logger is closed.
            _filePersistence.AddBinaryFile(FILE_GROUP, job.JobId, job);
            JobLogger.Close();
        }
    }
}
