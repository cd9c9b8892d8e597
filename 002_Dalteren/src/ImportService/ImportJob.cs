/*
 * Tracks a single import run: its counts and, keyed by row, its execution data, results, messages
 * and request contexts. InitJob builds the job, writes it to the "JobLogs" file group, starts the
 * per-job DB helper and log, loads custom fields and company preferences, and puts the job in the
 * default MemoryCache. FetchJob looks in that cache first and falls back to the file. Worker code
 * records progress through the locked Add and Increment methods. StopImport marks the job stopped
 * and saves it again. StopRoutine clears the shared lookup dictionary and closes the logger and DB
 * helper.
 */
using System;
using System.Collections.Generic;
using PRIVERIO.Job;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Linq;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Runtime.Caching;
using QBService;

namespace ImportService
{
	[Serializable()]
	public class ImportJob : Job
	{
		/// <summary>
		/// Static, so every job shares one persistence service.
		/// </summary>
		private static FilePersistenceService _filePersistence = new FilePersistenceService();

		public static string FILE_GROUP = "JobLogs";
		
		/// <summary>
		/// syncLock guards the counters, ExecutionDictionary, RequestMap and the stop flag.
		/// jobResultLock guards only JobResult, so result writes do not wait on counter updates.
		/// </summary>
		private Object syncLock = new Object();
		private Object jobResultLock = new Object();

		private bool _stop;

		public bool IsStopped { get => _stop; private set => _stop = value; }
		public static JobLogger LOG = JobLogger.getLogger(typeof(ImportJob));

		/// <summary>
		/// Static and shared by all jobs; InitJob and StopRoutine clear it.
		/// </summary>
		public static Dictionary<String, String> LookupDict = new Dictionary<string, string>();
       
      	/// <summary>
      	/// Fields marked NonSerialized are skipped by runtime serialization, so a deserialized job
      	/// has them at their defaults.
      	/// </summary>
      	[NonSerialized]
		public QBCompanyPreferences prefs;
      
		[NonSerialized]
		private JobContext _jobContext;
 
		[NonSerialized]
		private Dictionary<string, List<ExecutionData>> _executionDictionary;

		[NonSerialized]
		private Dictionary<string, ResponseStatus> _jobResult;

		[NonSerialized]
		private Dictionary<string, List<string>> _messageDictionary;
		
		[NonSerialized]
		private Dictionary<string, RequestContext> _requestMap;
		
		[NonSerialized]
		private List<CustomField> _customFields;
		
		[NonSerialized]
		private bool _quickBooksConnectionTerminated;

		public static MemoryCache _memoryCache = MemoryCache.Default;

		public static ImportJob InitJob(JobContext jobContext, int totalCount, int totalRows)
		{
			ImportJob job = new ImportJob();
			job.Status = JobStatus.STARTED;
			// The id is built from local time down to six fractional-second digits, which gives a
			// 20-digit string.
			job.JobId = DateTime.Now.ToString("yyyyMMddHHmmssffffff");
			job.TotalCount = totalCount;
			job.TotalRowsCount = totalRows;

			jobContext.Region = QBSessionManager.Country;
			
			job.JobContext = jobContext;
			job.EntityType = jobContext.Entity;
            
			// The dictionaries are created only here, and their properties have empty setters, so
			// a job built any other way has them null.
			job._executionDictionary = new Dictionary<string, List<ExecutionData>>();
			job._jobResult = new Dictionary<string, ResponseStatus>();
			job._messageDictionary = new Dictionary<string, List<string>>();  
			job._requestMap = new Dictionary<string, RequestContext>();

			// The file copy is written before the custom fields and preferences are loaded.
			_filePersistence.AddBinaryFile(FILE_GROUP, job.JobId, job);
            ImportService.Helper.DBHelper.Init (job.JobId);
           
			JobLogger.InitLog (job.JobId, jobContext.LogLevel.ToString());

			job._customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(jobContext.Entity);
            
			// If the entity has no custom fields, sales and expense entities fall back to the Item
			// custom fields.
			if (job._customFields == null)
				if (EntityMetaData.IsSales(jobContext.Entity) || EntityMetaData.IsExpenseEntity(jobContext.Entity))
				{
					job._customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Item);
				}
			LookupDict.Clear();
			// A null policy sets no expiration, so the job stays cached until it is evicted.
			_memoryCache.Add(job.JobId, job, null);

			JobMetaData.Init ();

			// If fetching preferences fails, the error is logged and the job is still returned,
			// with prefs left null.
			try
            {
                QBCompanyPreferences prefs = QBCompanyService.FetchCompanyPreference();
                if(prefs != null)
                  job.prefs = prefs;
			}
			catch (Exception e)
            {
                LOG.Error("Failed fetching Company preferences. ", e, null);
			}

			return job;
		}

		public static ImportJob FetchJob(string jobId)
		{
			ImportJob job = null;

			job = (ImportJob)_memoryCache.Get(jobId, null);

			// If the job stats are removed from Cache, it'll be retrieved from file.
			if (job == null)
				job = (ImportJob)_filePersistence.GetBinaryFile(FILE_GROUP, jobId);

			return job;
		}

		/// <summary>
		/// Calls with an empty number or null data are ignored. Otherwise eData is appended to that
		/// number's list, and the list is created on first use.
		/// </summary>
		public void AddToExecutionDictionary(string number, ExecutionData eData)
		{
			if (!String.IsNullOrEmpty(number) && eData != null)
			{
				lock (syncLock)
				{
					List<ExecutionData> executionDataList = ExecutionDictionary.ContainsKey(number) ? ExecutionDictionary[number] : null;

					if (executionDataList == null)
						executionDataList = new List<ExecutionData>();

					executionDataList.Add(eData);
					ExecutionDictionary[number] = executionDataList;
				}

			}
		}

		public void AddToRequestMap(string rowNumber, RequestContext requestContext)
		{
			lock (syncLock)
			{
				RequestMap[rowNumber] = requestContext;
			}
		}

		public void AddToJobResult(string rowNumber, ResponseStatus responseStatus)
		{
			lock (jobResultLock)
			{
				JobResult[rowNumber] = responseStatus;
			}
		}

		/// <summary>
		/// Only ProcessedCount is set to TotalCount; the row counts are left as they were.
		/// </summary>
		public void ForceComplete()
		{
			lock (syncLock)
			{
				ProcessedCount = TotalCount;
			}
		}

		public void IncrementSuccessCount(int successCount, int successRowsCount)
		{
			lock (syncLock)
			{
				ProcessedCount += successCount;
				ProcessedRowsCount += successRowsCount;
				SuccessCount += successCount;
				SuccessRowsCount += successRowsCount;
			}
		}

		/// <summary>
		/// Moves counts from success to error without changing the processed totals. For example,
		/// (2, 5) takes 2 from SuccessCount and 5 from SuccessRowsCount and adds them to ErrorCount
		/// and ErrorRowsCount.
		/// </summary>
		public void DecrementSuccessCount(int successCount, int successRowsCount)
		{
			lock (syncLock)
			{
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
				ProcessedCount += errorCount;
				ProcessedRowsCount += errorRowsCount;
				ErrorCount += errorCount;
				ErrorRowsCount += errorRowsCount;
			}
		}

		public JobContext JobContext
		{
			get => _jobContext;
			set => _jobContext = value;
		}

		public Dictionary<string, List<ExecutionData>> ExecutionDictionary
		{
			get => _executionDictionary;
			private set { }
		}

		public Dictionary<string, ResponseStatus> JobResult
		{
			get => _jobResult;
			private set { }
		}

		public Dictionary<string, List<string>> MessageDictionary
		{
			get => _messageDictionary;
			private set { }
		}

		public Dictionary<string, RequestContext> RequestMap
		{
			get => _requestMap;
			private set { }
		}

		public List<CustomField> CustomFields
		{
			get => _customFields;
			set => _customFields = value;
		}

		public bool QuickBooksConnectionTerminated
		{
			get => _quickBooksConnectionTerminated;
			set => _quickBooksConnectionTerminated = value;
		}

		/// <summary>
		/// Setting the flag and rewriting the file both happen under syncLock, so the saved copy
		/// shows IsStopped as true.
		/// </summary>
		public void StopImport()
		{
			lock (syncLock)
			{
			    IsStopped = true;
				_filePersistence.AddBinaryFile(ImportJob.FILE_GROUP, JobId, this);
			}
		}

		/// <summary>
		/// Static, so it affects state shared by all jobs, not a single run.
		/// </summary>
		public static void StopRoutine()
		{
			ImportJob.LookupDict.Clear();
			JobLogger.Close();
			DBHelper.Close ();
		}
	}
}
