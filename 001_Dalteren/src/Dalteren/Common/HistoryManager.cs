/*
 * Keeps job run histories in a LiteDB collection named history, stored at
 * AppPath/jobLog/jobLog.db. Each job's data object and mapping config go into the historyData and
 * historyMapping groups of the file persistence service. Start has to run first: it opens the
 * database and sets _historyCollection, which every record method uses, then ensures the JobId and
 * StartTime indexes and queues a background Shrink. Shrink caps the collection at MAX_HISTORY
 * records by dropping those with the oldest StartTime. Only Update raises OnChange; Create and
 * both Delete overloads write without notifying subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalteren.PRIVERIO;
using LiteDB;

namespace Dalteren.Common
{
    /// <summary>
    /// 历史记录处理类
    /// </summary>
    public class HistoryManager : IBaseService
    {
        /// <summary>
        /// 当前类日志记录器
        /// </summary>
        private static readonly SystemLogger Log = SystemLogger.getLogger(typeof(HistoryManager));

        /// <summary>
        /// 保留历史记录最大数量
        /// </summary>
        private static int MAX_HISTORY = 100;

        /// <summary>
        /// 最出保留历史记录
        /// </summary>
        private static int MINIMUM_HISTORY_SIZE = 4;

        /// <summary>
        /// 历史记录事件
        /// </summary>
        public class HistoryEventArgs : EventArgs
        {
            private History _value;

            public History Value
            {
                get { return _value; }
                set { _value = value; }
            }

            public HistoryEventArgs(History value)
            {
                Value = value;
            }
        }

        /// <summary>
        /// 事件名称
        /// </summary>
        public event EventHandler<HistoryManager.HistoryEventArgs> OnChange = delegate { };

        /// <summary>
        /// 历史记录分组
        /// </summary>
        static string group = "jobLog";

        /// <summary>
        /// 历史记录数据分组
        /// </summary>
        static string dataGroup = "historyData";

        /// <summary>
        /// 历史记录映射配置分组
        /// </summary>
        static string mappingGroup = "historyMapping";

        /// <summary>
        /// 历史数据库对象
        /// </summary>
        private LiteDatabase _db;

        /// <summary>
        /// 历史记录集
        /// </summary>
        private LiteCollection<History> _historyCollection;

        /// <summary>
        /// 创建一条作业运行记录
        /// </summary>
        /// <param name="history">运行记录</param>
        public void Create(History history)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("开始创建作业记录");
            }

            // Unlike Update, inserting does not raise OnChange, so subscribers only hear about a
            // record once it is first updated.
            _historyCollection.Insert(history);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("完成创建作业记录");
            }
        }

        /// <summary>
        /// 创建作业数据记录
        /// </summary>
        /// <param name="jobId">作业ID</param>
        /// <param name="history">历史数据</param>
        public void CreateData(String jobId, Object history)
        {
            //将数据序列化对象持久化到磁盘中
            if (Log.IsDebugEnabled)
            {
                Log.Debug("开始创建作业数据记录");
            }

            // The job's existing entry under dataGroup is deleted before AddBinaryFile writes the
            // new one. CreateMappingConfig has no such step.
            ServiceFactory.FilePersistenceService.DeleteFile(dataGroup, jobId);

            String path = ServiceFactory.FilePersistenceService.AddBinaryFile(dataGroup,jobId, history);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("完成创建作业数据记录");
            }

            // Trimming runs on a background task, so CreateData returns without waiting for it.
            // Only dataGroup is trimmed here, not mappingGroup.
            AsyncManager.RunTaskBackground(() =>
            {
                //本地历史文件空间释放
                ServiceFactory.FilePersistenceService.TrimBySize(HistoryManager.dataGroup);
            });
        }

        /// <summary>
        /// 创建作业映射配置记录
        /// </summary>
        /// <param name="jobId">作业ID</param>
        /// <param name="config">映射对象</param>
        public void CreateMappingConfig(String jobId, Object config)
        {
            //将数据序列化对象持久化到磁盘中
            if (Log.IsDebugEnabled)
            {
                Log.Debug("开始创建作业映射配置记录");
            }

            String path = ServiceFactory.FilePersistenceService.AddBinaryFile(mappingGroup, jobId, config);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("完成创建作业映射配置记录");
            }
        }

        /// <summary>
        /// 获取指定作业历史数据
        /// </summary>
        /// <param name="jobId">作业ID</param>
        /// <returns>历史数据</returns>
        public Object GetHistoryData(String jobId)
        {
            return ServiceFactory.FilePersistenceService.GetBinaryFile(dataGroup, jobId);
        }

        /// <summary>
        /// 获取指定作业历史配置文件
        /// </summary>
        /// <param name="jobId">作业ID</param>
        /// <returns>历史数据</returns>
        public Object GetHistoryMappingConfig(String jobId)
        {
            return ServiceFactory.FilePersistenceService.GetBinaryFile(mappingGroup, jobId);
        }

        /// <summary>
        /// 获取指定作业历史配置文件物理路径
        /// </summary>
        /// <param name="jobId">作业ID</param>
        /// <returns>物理路径</returns>
        public String GetHistoryMappingConfigFilePath(String jobId)
        {
            // The mapping config is located as a file with an .xml extension in mappingGroup,
            // keyed by jobId.
            return ServiceFactory.FilePersistenceService.GetSystemFilePath(mappingGroup, jobId, ".xml");
        }

        /// <summary>
        /// 更新一个作业历史记录
        /// </summary>
        /// /// <param name="history">作业ID</param>
        public void Update(History history)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("开始更新作业的运行历史");
            }

            _historyCollection.Update(history);

            // OnChange starts as an empty delegate, so it can be invoked with no subscribers and
            // no null check. Handlers get the history itself as sender, not this manager, and run
            // on a background task, possibly after Update has returned.
            AsyncManager.RunTaskBackground(() =>
            {
                OnChange(history, new HistoryEventArgs((history)));
            });

            if (Log.IsDebugEnabled)
            {
                Log.Debug("完成更新作业的运行历史");
            }
        }

        /// <summary>
        /// 删除一个作业历史记录
        /// </summary>
        ///  /// <param name="history">与何对象</param>
        public void Delete(History history)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("开始删除作业的运行历史");
            }

            // Matches on JobId, not on the record's Id, so every record sharing the given
            // history's JobId is removed, not only that object.
            _historyCollection.Delete(m => m.JobId == history.JobId);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("完成删除作业的运行历史");
            }
        }

        /// <summary>
        /// 删除一个作业历史记录
        /// </summary>
        /// /// <param name="jobId">作业ID</param>
        public void Delete(string jobId)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("开始删除作业的运行历史");
            }

            _historyCollection.Delete(m => m.JobId == jobId);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("完成删除作业的运行历史");
            }
        }

        /// <summary>
        /// 删除指定作业历史数据文件
        /// </summary>
        /// <param name="jobId">作业ID</param>
        public void DeleteHistoryData(String jobId)
        {
            // Removes the job's records first, then its data file and its mapping file, so nothing
            // about the job is left in the three stores.
            Delete(jobId);
            ServiceFactory.FilePersistenceService.DeleteBinaryFile(dataGroup, jobId);
            ServiceFactory.FilePersistenceService.DeleteBinaryFile(mappingGroup, jobId);
        }

        /// <summary>
        /// 获取所有的状态跟踪记录
        /// </summary>
        /// <returns></returns>
        public List<History> GetAll()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("开始获取所有作业的运行历史");
            }

            _historyCollection.Find(Query.All("StartTime", Query.Descending), 0, Int32.MaxValue);

            // Returns at most MAX_HISTORY (100) records, newest StartTime first. An empty
            // collection yields an empty list, not null.
            IEnumerable<History> historyList = _historyCollection.Find(Query.All("StartTime", Query.Descending), 0, MAX_HISTORY);

            List<History> history = new List<History>();
            if (historyList != null)
            {
                foreach (var o in historyList)
                {
                    history.Add((History)o);
                }
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("完成获取所有作业的运行历史");
            }

            return history;
        }

        /// <summary>
        /// 清空所有历史记录
        /// </summary>
        public void ClearAll()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("开始清空所有作业的运行历史");
            }

            //删除所有历史记录
            _historyCollection.Delete(Query.All(Query.Ascending));
            //立即进行硬盘收缩
            Shrink();

            // Besides the database records, the jobLog group and both file groups are cleared
            // through the persistence service.
            ServiceFactory.FilePersistenceService.CleanAll(group);

            ServiceFactory.FilePersistenceService.CleanAll(dataGroup);
            ServiceFactory.FilePersistenceService.CleanAll(mappingGroup);

            if (Log.IsDebugEnabled)
            {
                Log.Debug("完成清空所有作业的运行历史");
            }
        }

        /// <summary>
        /// 根据jobid获取指定任务的状态
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        public History Get(String jobId)
        {
            // FindOne returns null when no record has this JobId. When several do, only one of
            // them is returned.
            return _historyCollection.FindOne(n => n.JobId == jobId);
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        public void Start()
        {
            try
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("开始启动历史记录服务");
                }

                // The folder is created first so the database file can be made inside it, e.g.
                // AppPath/jobLog/jobLog.db.
                string historyPath = Path.Combine(ServiceFactory.AppPath, group);
                if (!Directory.Exists(historyPath))
                {
                    Directory.CreateDirectory(historyPath);
                }
                string sourceFilePath = Path.Combine(historyPath, group + ".db");

                try
                {
                    _db = new LiteDatabase("filename=" + sourceFilePath + ";pooled=false");

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                // never closed!
                _historyCollection = _db.GetCollection<History>("history");
                // The JobId index serves Get and both Delete overloads; the StartTime index serves
                // the ordering in GetAll and Shrink.
                Index();

                // Trimming at startup runs in the background, so Start returns before old records
                // are removed.
                AsyncManager.RunTaskBackground(() =>
                {
                    Shrink();
                });

                if (Log.IsDebugEnabled)
                {
                    Log.Debug("完成启动历史记录服务");
                }
            }
            catch (Exception e)
            {
                // Any failure during startup is logged and swallowed, so a caller of Start cannot
                // tell from a return value or exception that it failed.
                Log.Error(e);
            }
        }

        /// <summary>
        /// 历史记录删除，只保留最近的N笔数据，防止历史数据过多影响系统稳定性
        /// </summary>
        public void Shrink()
        {
            // For example, with 130 records and MAX_HISTORY 100, delCount is 30. The 30 records
            // with the earliest StartTime are deleted one by one by Id, then the database file is
            // compacted. With 100 or fewer records nothing happens.
            int delCount = _historyCollection.Count() - MAX_HISTORY;
            if (delCount > 0)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("开始从历史记录收缩历史记录");
                }

                IEnumerable<History> historyList = _historyCollection.Find(Query.All("StartTime", Query.Ascending), 0, delCount);
                if (historyList != null)
                {
                    foreach (var o in historyList)
                    {
                        _historyCollection.Delete(o.Id);
                    }

                    _db.Shrink();

                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("完成从历史记录收缩历史记录");
                    }
                }
            }
        }

        /// <summary>
        /// EnsureIndex only builds an index that does not exist yet, so calling this on every Start
        /// does not rebuild them.
        /// </summary>
        public void Index()
        {
            _historyCollection.EnsureIndex(m => m.JobId);
            _historyCollection.EnsureIndex(m => m.StartTime);
        }

        public void Close()
        {

        }

        public void Shutdown()
        {

        }
    }
}
