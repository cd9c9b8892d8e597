using PRIVERIO.Job;
using ExportService;
using log4net;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;

namespace DeleteService.PRIVERIO
{
    /// <summary>
    /// Export job kept in the process-wide default MemoryCache under its JobId so it can be looked
    /// up, stopped or marked failed later.
    /// </summary>
    public class ExportJob : Job
    {
        /// <summary>
        /// In memeory cache instance for Scheduled jobs
        /// </summary>
        public static MemoryCache _memoryCache = MemoryCache.Default;

        /// <summary>
        /// Tell the sate of the job. Stop or start
        /// </summary>
        public bool IsStopped { get; private set; }

        /// <summary>
        /// Holds error message if the job fails
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Fetched entities from QBD
        /// </summary>
        public List<PRIVERIOEntity> Entities { get; set; }

        /// <summary>
        /// Export settings
        /// </summary>
        public ExportSettings ExportSettings { get; set; }

        private readonly object syncLock = new object();

        /// <summary>
        /// Initialize export job for the given entity
        /// </summary>
        /// <param name="entityType"> Entity type </param>
        /// <returns> Export job instance</returns>
        public static ExportJob InitJob(EntityType entityType, ExportSettings exportSettings)
        {
            ExportJob exportJob = new ExportJob();
            // JobId is the local time down to the microsecond digits, e.g. 2024-03-05
            // 14:07:09.1234567 gives "20240305140709123456"; a job started in the same tick as
            // another gets a numbered suffix below.
            string baseJobId = DateTime.Now.ToString("yyyyMMddHHmmssffffff");
            exportJob.JobId = baseJobId;
            exportJob.EntityType = entityType;
            exportJob.Entities = new List<PRIVERIOEntity>();
            // Count starts at 1, not 0.
            exportJob.ProcessedCount = 1;
            exportJob.ExportSettings = exportSettings;

            // Added with no cache policy; MemoryCache.Add returns false and keeps the existing
            // entry when the key is already present, so suffixes are tried until the job is stored
            // under an id of its own.
            for (int suffix = 1; !_memoryCache.Add(exportJob.JobId, exportJob, null); suffix++)
            {
                exportJob.JobId = baseJobId + "-" + suffix;
            }
            return exportJob;
        }


        /// <summary>
        /// Stops the export process
        /// </summary>
        public void StopExport()
        {
            // Takes the same lock object as any other reader of the flag on this instance.
            lock (syncLock)
            {
                IsStopped = true;
            }
        }


        /// <summary>
        /// Set error message for the job
        /// </summary>
        /// <param name="message"> Message to be saved </param>
        public void SetErrorMessage(string message)
        {
            // Set without taking syncLock, unlike StopExport.
            ErrorMessage = message;
        }

        /// <summary>
        /// Returns null when the id is unknown or the entry has left the cache; the cast throws if
        /// the key holds an object of another type.
        /// </summary>
        public static ExportJob FetchJob(string jobId)
        {
            ExportJob exportJob = (ExportJob)_memoryCache.Get(jobId, null);
            return exportJob;
        }
    }
}
