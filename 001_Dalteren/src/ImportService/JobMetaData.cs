/*
 * Saves and restores import job state as binary files through one shared static
 * FilePersistenceService, so an interrupted job can be resumed. WriteMetaData copies a job's
 * context, execution data, results, messages, request map and status into a new JobMetaData, then
 * stores both the job and that snapshot under the job's id. FetchJobMetaData reads the snapshot
 * back by the same id, and Init trims old files from the JobInfo group.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;

namespace ImportService
{
    /// <summary>
    /// 定义任
    /// </summary>
    [Serializable]
    public class JobMetaData
    {
        /// <summary>
        /// Created by the field initializer, so it exists before any static method runs; every
        /// static member uses this same instance.
        /// </summary>
        private static FilePersistenceService _filePersistence = new FilePersistenceService();

        private static string FILE_GROUP = "JobInfo";

        #region 静
        /// <summary>
        /// 静态方法，用于初始化导入服务
        ///**********************************************************************************
        ///*
        ///*清除不必要的文件（保留最近的的4个任务及依赖文件）
        ///*
        ///***********************************************************************************
        /// </summary>
        public static void Init()
        {
            // Only the JobInfo group is cleaned here; files in ImportJob.FILE_GROUP are not
            // touched by this call.
            _filePersistence.Clean(FILE_GROUP, 4);
        }
        #endregion 静态方法

        /// <summary>
        /// 公用方法，从硬盘文件读取任务元数据，以便能实现断点恢复
        /// </summary>
        /// <param name="jobId"></param>
        public static JobMetaData FetchJobMetaData(string jobId)
        {
            // The cast throws InvalidCastException if the stored object is not a JobMetaData; a
            // null result passes through the cast as null.
            return (JobMetaData)_filePersistence.GetBinaryFile(FILE_GROUP, jobId);

        }
        public static void WriteMetaData(ImportJob job)
        {
            JobMetaData thisObj = new JobMetaData();
            // These assignments copy references, so the snapshot shares the job's dictionaries and
            // context rather than holding copies.
            thisObj.JobContext = job.JobContext;
            thisObj.ExecutionDictionary = job.ExecutionDictionary;
            thisObj.JobResult = job.JobResult;
            thisObj.MessageDictionary = job.MessageDictionary;
            thisObj.RequestMap = job.RequestMap;
            thisObj.Status = job.Status;
            // Both files use job.JobId as the key, so the full job and its snapshot pair up by id
            // across the two groups.
            _filePersistence.AddBinaryFile(ImportJob.FILE_GROUP, job.JobId, job);
            _filePersistence.AddBinaryFile(FILE_GROUP, job.JobId, thisObj);

        }

        private Dalteren.PRIVERIO.JobContext _jobContext;
        /// <summary>
        /// 任务上下文
        /// </summary>
        public Dalteren.PRIVERIO.JobContext JobContext
        {
            get { return _jobContext; }
            set { _jobContext = value; }
        }


        /// <summary>
        /// The dictionary properties carry JsonIgnore, so Json.NET leaves them out, while binary
        /// serialization through [Serializable] still keeps their backing fields.
        /// </summary>
        private Dictionary<string, List<ExecutionData>> _executionDictionary;
        /// <summary>
        /// 获取执行数据，包括执行阶段和执行数据
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, List<Dalteren.PRIVERIO.ExecutionData>> ExecutionDictionary
        {
            get { return _executionDictionary; }
            set { _executionDictionary = value; }
        }

        private Dictionary<string, ResponseStatus> _jobResult;
        /// <summary>
        /// 任务结果
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, Dalteren.PRIVERIO.ResponseStatus> JobResult
        {
            get { return _jobResult; }
            set { _jobResult = value; }
        }

        private Dictionary<string, List<string>> _messageDictionary;
        /// <summary>
        /// 任务消息记录
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, List<string>> MessageDictionary
        {
            get { return _messageDictionary; }
            set { _messageDictionary = value; }
        }

        /// <summary>
        /// 任务阶段服务的哈希表
        /// </summary>
        private Dictionary<string, ImportService.PRIVERIO.RequestContext> _requestMap;
        /// <summary>
        /// 每个阶段对应的服务的哈希表
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, ImportService.PRIVERIO.RequestContext> RequestMap
        {
            get { return _requestMap; }
            set { _requestMap = value; }
        }

        /// <summary>
        /// Status has no JsonIgnore, so, like JobContext, it is kept in JSON output.
        /// </summary>
        private JobStatus _status;
        /// <summary>
        /// 任务当前状态
        /// </summary>
        public JobStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

    }
}
