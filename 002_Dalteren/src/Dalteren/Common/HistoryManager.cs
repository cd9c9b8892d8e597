/*
 * Keeps a run history of jobs as records in a LiteDB database file under the application path, and
 * stores each job's binary payloads (run data and mapping configuration) through the file
 * persistence service, keyed by job id. Start must run before anything else: it creates the folder
 * and database, opens the collection, ensures the indexes and then trims the collection in the
 * background. Records are found and deleted by JobId. Ordering by StartTime drives both GetAll
 * (newest first) and Shrink (oldest first), and both are limited by MAX_HISTORY. Update raises
 * OnChange off the calling thread, and ClearAll empties the records and all three file groups.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalteren.Common
{
    public class HistoryManager : IBaseService
    {
        static readonly SystemLogger Log = SystemLogger.getLogger(typeof(HistoryManager));

        /// <summary>
        /// Shared cap for GetAll's result size and for the number of records Shrink keeps; with 130
        /// stored records, Shrink deletes the 30 oldest.
        /// </summary>
        static int MAX_HISTORY = 100;
        static int MINIMUM_HISTORY_SIZE = 4;
        /// <summary>
        /// Both stay null until Start assigns them, so every record method depends on Start having
        /// run first.
        /// </summary>
        private LiteDatabase _db;
        private ILiteCollection<Dalteren.PRIVERIO.History> _historyCollection;

        /// <summary>
        /// Carries the updated record to OnChange subscribers.
        /// </summary>
        public class HistoryEventArgs : EventArgs
        {
            private Dalteren.PRIVERIO.History _value;
            public HistoryEventArgs(Dalteren.PRIVERIO.History value)
            {
                Value = value;
            }

            public Dalteren.PRIVERIO.History Value { get => _value; set => _value = value; }
        }

        /// <summary>
        /// group names the database folder, the database file, the collection and a file group;
        /// dataGroup and mappingGroup hold one file per job id.
        /// </summary>
        static string group = "history";
        static string dataGroup = "HistoryData";
        static string mappingGroup = "HistoryMapping";

        /// <summary>
        /// Starting with an empty delegate lets Update invoke the event without a null check, even
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler<HistoryEventArgs> OnChange = delegate { };


        /// <summary>
        /// Inserts the record as given and raises no OnChange; the MAX_HISTORY cap is only applied
        /// when Shrink runs.
        /// </summary>
        public void Create(Dalteren.PRIVERIO.History history)
        {
            if (Log.IsDebugEnabled) Log.Debug(" Create history");
            _historyCollection.Insert(history);
            if (Log.IsDebugEnabled) Log.Debug(" Create history done");
        }

        public void CreateData(string jobId, Object history)
        {
            if (Log.IsDebugEnabled) Log.Debug(" CreateData start");
            // Removing any existing file first makes the new payload replace an earlier one for
            // the same job id.
            ServiceFactory.FilePersistenceService.DeleteFile(dataGroup, jobId);

            ServiceFactory.FilePersistenceService.AddBinaryFile(dataGroup, jobId, history);
            if (Log.IsDebugEnabled) Log.Debug(" CreateData done");
            // Size trimming runs on a background task so the caller does not wait for it.
            AsyncManager.RunTaskBackground(() => ServiceFactory.FilePersistenceService.TrimBySize(dataGroup));

        }

        /// <summary>
        /// Unlike CreateData, nothing is deleted first and no trimming is started.
        /// </summary>
        public void CreateMappingConfig(string jobId, Object config)
        {
            if (Log.IsDebugEnabled) Log.Debug(" CreateMappingConfig start");
            ServiceFactory.FilePersistenceService.AddBinaryFile(mappingGroup, jobId, config);
            if (Log.IsDebugEnabled) Log.Debug(" CreateMappingConfig done");

        }

        public Object GetHistoryData(string jobId)
        {
            return ServiceFactory.FilePersistenceService.GetBinaryFile(dataGroup, jobId);
        }

        public Object GetHistoryMappingConfig(string jobId)
        {
            return ServiceFactory.FilePersistenceService.GetBinaryFile(mappingGroup, jobId);
        }


        /// <summary>
        /// Points at the same group and job id that GetHistoryMappingConfig reads, with a "bin"
        /// extension.
        /// </summary>
        public string GetHistoryMappingConfigFilePath(string jobId)
        {
            return ServiceFactory.FilePersistenceService.GetSystemFilePath(mappingGroup, jobId, "bin");
        }


        public void Update(Dalteren.PRIVERIO.History history)
        {
            if (Log.IsDebugEnabled) Log.Debug(" Update history start");
            _historyCollection.Update(history);
            // The handlers get the record as both sender and argument and run on a background
            // task, so they may still be running after Update returns.
            AsyncManager.RunTaskBackground(() => OnChange(history, new HistoryEventArgs(history)));
            if (Log.IsDebugEnabled) Log.Debug(" Update history done");
        }

        public void Delete(Dalteren.PRIVERIO.History history)
        {
            if (Log.IsDebugEnabled) Log.Debug(" Delete history start");
            // Matches on JobId, so every record that shares the job id is removed, not only this
            // instance.
            _historyCollection.DeleteMany(x => x.JobId == history.JobId);
            if (Log.IsDebugEnabled) Log.Debug(" Delete history done");


        }


        public void Delete(string jobId)
        {
            if (Log.IsDebugEnabled) Log.Debug(" Delete history start");
            _historyCollection.DeleteMany(x => x.JobId == jobId);
            if (Log.IsDebugEnabled) Log.Debug(" Delete history done");

        }

        /// <summary>
        /// Removes the job's records first and then both of its payload files, the data and the
        /// mapping config.
        /// </summary>
        public void DeleteHistoryData(string jobId)
        {
            Delete(jobId);
            ServiceFactory.FilePersistenceService.DeleteBinaryFile(dataGroup, jobId);
            ServiceFactory.FilePersistenceService.DeleteBinaryFile(mappingGroup, jobId);


        }

        public List<Dalteren.PRIVERIO.History> GetAll()
        {
            if (Log.IsDebugEnabled) Log.Debug(" GetAll history start");
            _historyCollection.Find(Query.All("StartTime", Query.Descending), 0, int.MaxValue);
            /// 성능 개선을 위해 MAX_HISTORY 갯수만큼 유지 함으로 100개까지만 조회되도록한다.
            IEnumerable<PRIVERIO.History> list = _historyCollection.Find(Query.All("StartTime", Query.Descending), 0, MAX_HISTORY);
            // Copies the at most MAX_HISTORY records, newest StartTime first, into a new list the
            // caller can change freely.
            List<PRIVERIO.History> result = new List<PRIVERIO.History>();

            if (list != null) foreach (var h in list) result.Add((Dalteren.PRIVERIO.History)h);


            if (Log.IsDebugEnabled) Log.Debug(" GetAll history done");

            return result;
        }

        public void ClearAll()
        {
            if (Log.IsDebugEnabled) Log.Debug(" ClearAll history start");

            _historyCollection.DeleteAll();
            // Right after DeleteAll the count is 0, so Shrink computes 0 - 100 = -100 and neither
            // deletes nor rebuilds.
            Shrink();

            ServiceFactory.FilePersistenceService.CleanAll(group);
            ServiceFactory.FilePersistenceService.CleanAll(dataGroup);
            ServiceFactory.FilePersistenceService.CleanAll(mappingGroup);


            if (Log.IsDebugEnabled) Log.Debug(" ClearAll history done");


        }

        public Dalteren.PRIVERIO.History Get(string jobId)
        {
            // LiteDB's FindOne returns null when no record has this job id.
            return _historyCollection.FindOne(x => x.JobId == jobId);
        }

        public void Start()
        {
            try
            {
                if (Log.IsDebugEnabled) Log.Debug(" start HistoryService in ");

                // The database lives at AppPath/history/history.db; the folder is created on first
                // start.
                string path = Path.Combine(ServiceFactory.AppPath, group);
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                string dir = Path.Combine(path, group + ".db");

                try
                {
                    // journal=false turns off LiteDB's journal file for this database.
                    _db = new LiteDatabase(@"Filename=" + dir + ";journal=false");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                _historyCollection = _db.GetCollection<PRIVERIO.History>(group);
                Index();


                // Trimming and rebuilding run in the background so startup does not wait for them.
                AsyncManager.RunTaskBackground(() => Shrink());
                if (Log.IsDebugEnabled) Log.Debug(" start HistoryService out ");
            }
            catch (Exception ex)
            {
                // Any failure is logged and not rethrown, so Start itself never throws.
                Log.Error(ex);
            }
        }


        public void Shrink()
        {
            // For example, 104 records give delCount 4; 100 or fewer give zero or less and nothing
            // is removed.
            int delCount = _historyCollection.Count() - MAX_HISTORY;
            if (delCount > 0)
            {
                if (Log.IsDebugEnabled) Log.Debug(" HistoryManager.Shrink In ");
                // Ascending StartTime with limit delCount picks the oldest delCount entries, so the newest
                // MAX_HISTORY survive.
                IEnumerable<PRIVERIO.History> list = _historyCollection.Find(Query.All("StartTime", Query.Ascending), 0, delCount);
                if (list != null)
                {
                    foreach (var h in list)
                    {
                        _historyCollection.Delete(h.Id);
                    }
                    // Rebuilding after the deletes compacts the database file and frees the space
                    // of the removed records.
                    _db.Rebuild();
                    if (Log.IsDebugEnabled) Log.Debug(" HistoryManager.Shrink Out ");
                }
            }

        }

        /// <summary>
        /// EnsureIndex only creates an index that is missing; JobId serves Get and Delete, and
        /// StartTime serves the ordered queries in GetAll and Shrink.
        /// </summary>
        public void Index()
        {
            _historyCollection.EnsureIndex(x => x.JobId);
            _historyCollection.EnsureIndex(x => x.StartTime);
        }
        public void Close()
        {
        }

        public void Shutdown() { }
    }
}
