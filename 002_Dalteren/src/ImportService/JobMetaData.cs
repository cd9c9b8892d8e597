/*
 * Holds a serializable snapshot of a job's context, dictionaries and status in the "JobLogs" file
 * group that ImportJob also uses. WriteMetaData assigns the job's own dictionary instances, not
 * copies, and writes both the job and the snapshot under the job's id. FetchJobMetaData reads the
 * snapshot back by id. Init cleans the group and is called from ImportJob.InitJob.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Dalteren.Common;
using ImportService.PRIVERIO;
using Dalteren.PRIVERIO;

namespace ImportService
{
    [Serializable]
    public class JobMetaData
    {
        private static FilePersistenceService _filePersistence = new FilePersistenceService();

        /// <summary>
        /// Has the same value as ImportJob.FILE_GROUP, so both classes read and write the same
        /// group.
        /// </summary>
        private static string FILE_GROUP = "JobLogs";

        private JobContext _jobContext;

        private Dictionary<string, List<ExecutionData>> _executionDictionary;

        private Dictionary<string, ResponseStatus> _jobResult;

        private Dictionary<string, List<string>> _messageDictionary;

        private Dictionary<string, RequestContext> _requestMap;
        
        private JobStatus _status;

        public JobContext JobContext
        {
            get => _jobContext;
            set => _jobContext = value;
        }

        /// <summary>
        /// JsonIgnore keeps the dictionaries out of JSON output; only the context and status are
        /// written there.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, List<ExecutionData>> ExecutionDictionary
        {
            get => _executionDictionary;
            set => _executionDictionary = value;
        }

        [JsonIgnore]
        public Dictionary<string, ResponseStatus> JobResult
        {
            get => _jobResult;
            set => _jobResult = value;
        }

        [JsonIgnore]
        public Dictionary<string, List<string>> MessageDictionary
        {
            get => _messageDictionary;
            set => _messageDictionary = value;
        }

        [JsonIgnore]
        public Dictionary<string, RequestContext> RequestMap
        {
            get => _requestMap;
            set => _requestMap = value;
        }

        public JobStatus Status
        {
            get => _status;
            set => _status = value;
        }
        public static void Init()
        {
            // This runs each time a job starts, before the new job's metadata is written.
            _filePersistence.Clean(FILE_GROUP, 4);
        }

        public static JobMetaData FetchJobMetaData(string jobId)
        {
            return (JobMetaData)_filePersistence.GetBinaryFile(FILE_GROUP, jobId);
        }

		/// <summary>
		/// The snapshot shares the dictionary instances with the job, so later changes to the job
		/// show up in the snapshot object until it is serialized.
		/// </summary>
		public static void WriteMetaData(ImportJob job)
		{
			JobMetaData jobMetaData = new JobMetaData();
			jobMetaData.JobContext = job.JobContext;
			jobMetaData.ExecutionDictionary = job.ExecutionDictionary;
			jobMetaData.JobResult = job.JobResult;
			jobMetaData.MessageDictionary = job.MessageDictionary;
			jobMetaData.RequestMap = job.RequestMap;
			jobMetaData.Status = job.Status;

			_filePersistence.AddBinaryFile(ImportJob.FILE_GROUP, job.JobId, job);
			_filePersistence.AddBinaryFile(JobMetaData.FILE_GROUP, job.JobId, jobMetaData);
		}
    }
}
