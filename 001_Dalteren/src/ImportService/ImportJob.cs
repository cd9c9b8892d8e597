/*
This file contains  Add, Update, Modify, Fetch operation of import job.
It contains job object patten which stores different kind of setting associated with import.
*/

using Dalteren.PRIVERIO;

using System;
using System.Collections.Generic;
using System.Runtime.Caching;

using PRIVERIO.Job;

using ImportService.PRIVERIO;
using ImportService.Helper;

using QBService;

using Dalteren.Common;

namespace ImportService
{
    /// <summary>
    /// Hold a job's result.
    /// </summary>
    [Serializable]
    public class ImportJob : Job
    {
        /// <summary>
        /// Shared by all jobs; saves and reads job snapshots under the Job group, keyed by JobId.
        /// </summary>
        private static FilePersistenceService _filePersistence = new FilePersistenceService();

        public static string FILE_GROUP = "Job";

        /// <summary>
        /// Guards the execution and request maps, the counters and the stop flag; JobResult uses
        /// its own jobResultLock, so recording a row result does not wait on counter updates.
        /// </summary>
        private object syncLock = new object();

        private object jobResultLock = new object();

        private bool isStopped = false;

        public bool IsStopped
        {
            get
            {
                return isStopped;
            }

            private set
            {
                isStopped = value;
            }
        }

        [NonSerialized]
        public QBCompanyPreferences prefs;

        [NonSerialized]
        private JobContext _jobContext;

        public JobContext JobContext
        {
            get { return _jobContext;}
            set { _jobContext = value;}
        }

        /// <summary>
        /// Per-row maps keyed by row number; their private setters discard any value, so InitJob
        /// assigns the backing fields directly.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, List<ExecutionData>> _executionDictionary;
        
        public Dictionary<string, List<ExecutionData>> ExecutionDictionary
        {
            get { return _executionDictionary; }
            private set { }
        }

        [NonSerialized]
        private Dictionary<string, ResponseStatus> _jobResult;

        public Dictionary<string, ResponseStatus> JobResult
        {
            get { return _jobResult; }
            private set {}
        }

        [NonSerialized]
        private Dictionary<string, List<string>> _messageDictionary = null;

        public Dictionary<string, List<string>> MessageDictionary
        {
            get { return _messageDictionary; }
            private set { }
        }

        [NonSerialized]
        private Dictionary<string, RequestContext> _requestMap;

        public Dictionary<string, RequestContext> RequestMap
        {
            get { return _requestMap; }
            private set {}
        }

        [NonSerialized]
        private List<CustomField> _customFields = null;

        //Sales Enhancement (22190): Adding Custom field to Terms and Vendor Terms
        public List<CustomField> CustomFields
        {
            get { return _customFields; }
            set { _customFields = value; }
        }

        [NonSerialized]
        private bool _quickBooksConnectionTerminated = false;
        public bool QuickBooksConnectionTerminated
        {
            get { return _quickBooksConnectionTerminated; }
            set { _quickBooksConnectionTerminated = value; }
        }

        public static JobLogger LOG = JobLogger.getLogger(typeof(ImportJob));

        /// <summary>
        /// Static and shared by every job; InitJob and StopRoutine both clear it.
        /// </summary>
        public static Dictionary<string, string> LookupDict = new Dictionary<string, string>();

        /// <summary>
        /// Process-wide cache in which InitJob registers each job under its JobId so FetchJob can
        /// find it without reading the file.
        /// </summary>
        public static MemoryCache _memoryCache = MemoryCache.Default;

        /// <summary>
        /// Builds a job for one run: sets the counts, stamps JobId from the current time down to
        /// ten-millionths of a second, copies the session country into the context, creates the
        /// empty result maps, saves the job to file and sets up the job's database and log before
        /// custom fields and company preferences are fetched.
        /// </summary>
        public static ImportJob InitJob(JobContext jobContext, int totalCount, int totalRows)
        {
            ImportJob importJob = new ImportJob();
            importJob.Status = JobStatus.STARTED;
            importJob.JobId = DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
            importJob.TotalCount = totalCount;
            importJob.TotalRowsCount = totalRows;
            jobContext.Region = QBSessionManager.Country;
            importJob.JobContext = jobContext;
            importJob.EntityType = jobContext.Entity;
            importJob._executionDictionary = new Dictionary<string, List<ExecutionData>>();
            importJob._jobResult = new Dictionary<string, ResponseStatus>();
            importJob._messageDictionary = new Dictionary<string, List<string>>();
            importJob._requestMap = new Dictionary<string, RequestContext>();
            _filePersistence.AddBinaryFile(FILE_GROUP, importJob.JobId, importJob);

            DBHelper.Init(importJob.JobId);
            JobLogger.InitLog(importJob.JobId, jobContext.LogLevel.ToString());

            // Sales Enhancement (22190): Adding Custom field to Terms and Vendor Terms
            // Fetch Custom Field here
            importJob._customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(jobContext.Entity);
            // The fallback runs only when the fetch returns null; an empty list is kept as it is,
            // and entities other than sales or expense ones keep null.
            if(importJob._customFields == null)
            {
                // If this does not return any field, check whether the entity type is Sales or ExpenseEntity
                // For Sales and ExpenseEntities, fetch Item Custom Fields
                if (EntityMetaData.IsSales(jobContext.Entity) || EntityMetaData.IsExpenseEntity(jobContext.Entity))
                {
                    importJob._customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(Dalteren.PRIVERIO.EntityType.Item);
                }
            }
            LookupDict.Clear();
            // MemoryCache.Add does not replace an entry whose key already exists, and the null
            // policy gives the entry no expiry.
            _memoryCache.Add(importJob.JobId, importJob, null);

            JobMetaData.Init();
            // A failed preference fetch is only logged and the job is still returned, with prefs
            // left null.
            try
            {
                QBCompanyPreferences prefs = QBCompanyService.FetchCompanyPreference();
                if (prefs != null)
                {
                    importJob.prefs = prefs;
                }
            }
            catch (Exception ex)
            {
                LOG.Error("Error in InitJob: ", ex, null);
            }
            return importJob;
        }

        /// <summary>
        /// Fetch the import job for job ID given.
        /// </summary>
        /// <param name="jobId">Unique Job id</param>
        /// <returns>The job instance.</returns>
        public static ImportJob FetchJob(string jobId)
        {
            // Looks in the cache first and reads the copy saved by InitJob or StopImport from file
            // only when the cache has nothing for the id.
            ImportJob importJob = null;
            importJob = (ImportJob) _memoryCache.Get(jobId);
            if(importJob==null)
            {
                importJob = (ImportJob)_filePersistence.GetBinaryFile(FILE_GROUP, jobId);
            }
            return importJob;
        }

        /// <summary>
        /// A null or empty row number or null data is ignored; otherwise the data is appended to
        /// that row's list, which is created on first use.
        /// </summary>
        public void AddToExecutionDictionary(string number, ExecutionData eData)
        {
            if (!String.IsNullOrEmpty(number) && eData != null)
            {
                // The read, the add and the store are all guarded by syncLock, so two threads
                // adding to the same row share one list.
                lock (syncLock)
                {
                    List<ExecutionData> eDataList = ExecutionDictionary.ContainsKey(number) ? ExecutionDictionary[number] : null;
                    if (eDataList == null)
                    {
                        eDataList = new List<ExecutionData>();
                    }

                    eDataList.Add(eData);
                    ExecutionDictionary[number] = eDataList;
                }
            }
            
        }

        public void AddToRequestMap(string rowNumber, RequestContext requestContext)
        {
            lock (syncLock)
            {
                // A second call for the same row replaces the earlier context.
                RequestMap[rowNumber] = requestContext;
            }
        }

        public void AddToJobResult(string rowNumber, ResponseStatus responseStatus)
        {
            lock (jobResultLock)
            {
                // The last status written for a row wins.
                JobResult[rowNumber] = responseStatus;
            }
        }

        /// <summary>
        /// Complete the job even though all rows are not processed.
        /// </summary>
        public void ForceComplete()
        {
            lock (syncLock)
            {
                // Only ProcessedCount is raised to TotalCount; ProcessedRowsCount and the success
                // and error counts stay as they are.
                ProcessedCount = TotalCount;
            }
        }

        public void IncrementSuccessCount(int successCount, int successRowsCount)
        {
            lock (syncLock)
            {
                // With all counts at zero, IncrementSuccessCount(2, 5) gives ProcessedCount and
                // SuccessCount 2, and ProcessedRowsCount and SuccessRowsCount 5.
                ProcessedCount += successCount;
                ProcessedRowsCount += successRowsCount;
                SuccessCount += successCount;
                SuccessRowsCount += successRowsCount;
            }
        }

        public void DecrementSuccessCount(int successCount, int successRowsCount)
        {
            lock (syncLock)
            {
                // Moves items already counted from success to error without touching the processed
                // counts; with SuccessCount 10 and ErrorCount 1, DecrementSuccessCount(3, 4)
                // leaves SuccessCount 7 and ErrorCount 4.
                SuccessCount -= successCount;
                SuccessRowsCount -= successRowsCount;
                ErrorCount += successCount;
                ErrorRowsCount += successRowsCount;
            }
        }

        public void IncrementErrorCount(int errorCount, int errorRowsCount)
        {
            lock (syncLock)
            {
                // Errors add to the processed counts just as successes do.
                ProcessedCount += errorCount;
                ProcessedRowsCount += errorRowsCount;
                ErrorCount += errorCount;
                ErrorRowsCount += errorRowsCount;
            }
        }
        
        public void StopImport()
        {
            lock (syncLock)
            {
                IsStopped = true;
                // The flag is saved with the job, so a copy that FetchJob reads back from file
                // also shows it stopped.
                _filePersistence.AddBinaryFile(FILE_GROUP, JobId, this);
            }
        }

        /// <summary>
        /// Clears the shared lookup and closes the job logger and database helper; all of these are
        /// static, so this ends them for every job, not just one.
        /// </summary>
        public static void StopRoutine()
        {

            LookupDict.Clear();
            JobLogger.Close();
            DBHelper.Close();
        }
    }
}
