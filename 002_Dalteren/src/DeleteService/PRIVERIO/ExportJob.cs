using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Runtime.Caching;
using System.Collections.Generic;
using System.Linq;
using Dalteren.Common;
using System.Runtime.CompilerServices;
using DalteRen.ExportService;
using PRIVERIO.Job;
using ExportService;
using System.Diagnostics;

namespace DeleteService.PRIVERIO
{
    /// <summary>
    /// Export Job contains the information regarding the export request.
    /// Jobid is the unique identifier for the job.
    /// It holds the entities fetched for the request, the export settings,
    /// the stop state and the error message set when the job gets terminated.
    /// </summary>
    public class ExportJob : Job
    {
        #region Members

        /// <summary>
        /// Represents the run time cache.
        /// </summary>
        public static MemoryCache _memoryCache = MemoryCache.Default;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isStopped;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _errorMessage;
        /// <summary>
        /// Guards only the stop flag; the entity list and counts are written by the export task
        /// without locking.
        /// </summary>
        private object syncLock = new object();

        /// <summary>
        /// Represents the entities retrieved from third party system.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<PRIVERIOEntity> _entities;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ExportSettings _exportSettings;

        #endregion

        #region Public Members

        /// <summary>
        /// Read by the export task before each page and set from StopExport; once set, nothing here
        /// clears it.
        /// </summary>
        public bool IsStopped { [MethodImpl(MethodImplOptions.NoInlining)] get => _isStopped; [MethodImpl(MethodImplOptions.NoInlining)] private set => _isStopped = value; }

        /// <summary>
        /// Represents the message specified by the system.
        /// </summary>
        public string ErrorMessage { [MethodImpl(MethodImplOptions.NoInlining)] get => _errorMessage; [MethodImpl(MethodImplOptions.NoInlining)] private set => _errorMessage = value; }

        /// <summary>
        /// Represents the entities retrieved from third party system.
        /// </summary>
        public List<PRIVERIOEntity> Entities { [MethodImpl(MethodImplOptions.NoInlining)] get => _entities; [MethodImpl(MethodImplOptions.NoInlining)] set => _entities = value; }

        /// <summary>
        /// Represents the export setting from the client.
        /// </summary>
        public ExportSettings ExportSettings { [MethodImpl(MethodImplOptions.NoInlining)] get => _exportSettings; [MethodImpl(MethodImplOptions.NoInlining)] set => _exportSettings = value; }

        /// <summary>
        /// Initiates the job by generating the unique id and setting up the
        /// job properties. Also adds it to the memory cache.
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="exportSettings"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ExportJob InitJob(EntityType entityType, ExportSettings exportSettings)
        {
            ExportJob exportJob = new ExportJob();
            // The id has one-second resolution; a numbered suffix is appended when another job
            // started in the same second already holds that id.
            string baseJobId = DateTime.Now.ToString("yyyyMMddHHmmss");
            exportJob.JobId = baseJobId;
            exportJob.EntityType = entityType;
            exportJob.Entities = new List<PRIVERIOEntity>();
            exportJob.ProcessedCount = 1;
            exportJob.ExportSettings = exportSettings;
            // MemoryCache.Add keeps an existing entry for the same key, so further suffixes are
            // tried until the job is stored under an id of its own.
            for (int suffix = 1; !_memoryCache.Add(exportJob.JobId, exportJob, null); suffix++)
            {
                exportJob.JobId = baseJobId + "-" + suffix;
            }
            return exportJob;
        }

        /// <summary>
        /// Stops the export job.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopExport()
        {
            lock (syncLock)
            {
                IsStopped = true;
            }
        }


        /// <summary>
        /// Sets the error message in case the job gets terminated.
        /// </summary>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetErrorMessage(string message)
        {
            // Set without the lock, unlike the stop flag.
            ErrorMessage = message;
        }

        /// <summary>
        /// Fetch the job from cache based on the job id.
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ExportJob FetchJob(string jobId)
        {
            // Returns null when the id is missing or removed; the cast then yields null.
            var job = (ExportJob)_memoryCache.Get(jobId);
            return job;
        }


        #endregion
    }
}
