/*
 * Stores export schedules in a LiteDB file through one lazily created instance. Creating that
 * instance runs Start, which makes the ExportSchedules folder under the application path, opens
 * the database in shared mode, gets the "exportschedules" collection and indexes ReportName. Every
 * other member uses that collection, so Start must have succeeded first. Schedules are found and
 * deleted by report name, ignoring case, while Create gives each new schedule a fresh GUID id that
 * Update later relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ExportService.PRIVERIO;
using LiteDB;
using Dalteren.Common;
using Dalteren.Mapping;

namespace DalteRen.ExportService.Manager
{
    public class ExportScheduleManager : IBaseService
    {
        private static readonly SystemLogger Log = SystemLogger.getLogger(typeof(ExportScheduleManager));
        /// <summary>
        /// One name serves as the folder, the database file name and the file persistence group,
        /// for example AppPath\ExportSchedules\ExportSchedules.litedb.
        /// </summary>
        private static string group = "ExportSchedules";
        /// <summary>
        /// Created lazily on first access; the check is repeated under a lock so only one manager
        /// opens the database.
        /// </summary>
        private static volatile ExportScheduleManager instance;
        private static readonly object instanceLock = new object();
        private LiteDatabase _db;
        private ILiteCollection<ExportSchedule> _exportScheduleCollection;

        public ExportScheduleManager()
        {
            Start();
        }

        public static ExportScheduleManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                            instance = new ExportScheduleManager();
                    }
                }

                return instance;
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var count = _exportScheduleCollection.Count();
                return count;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Shutdown()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Create(ExportSchedule exportSchedule)
        {
            // Any Id the caller set is replaced, so each insert gets a new key.
            var uniqueId = Guid.NewGuid();
            exportSchedule.Id = uniqueId.ToString();

            if (Log.IsDebugEnabled) Log.Debug("Starting creation :: ", new object[0]);
            _exportScheduleCollection.Insert(exportSchedule);
            if (Log.IsDebugEnabled) Log.Debug("Completed creation :: ", new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(ExportSchedule exportSchedule)
        {
            if (Log.IsDebugEnabled) Log.Debug("Starting updation :: ", new object[0]);
            // LiteDB matches the document by its Id, so the schedule should have passed through
            // Create or been read back from the collection.
            _exportScheduleCollection.Update(exportSchedule);
            if (Log.IsDebugEnabled) Log.Debug("Completed updation :: ", new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Delete(ExportSchedule exportSchedule)
        {
            if (Log.IsDebugEnabled) Log.Debug("Starting deletion :: ", new object[0]);
            // Every schedule whose name matches ignoring case is removed, not only the one passed
            // in.
            _exportScheduleCollection.DeleteMany(x => x.ReportName.ToLower() == exportSchedule.ReportName.ToLower());
            if (Log.IsDebugEnabled) Log.Debug("Completed deletion :: ", new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ExportSchedule> GetAll()
        {
            if (Log.IsDebugEnabled) Log.Debug("Started retrieving exportschedule list ::", new object[0]);
            var exportSchedules = _exportScheduleCollection.FindAll();
            var result = new List<ExportSchedule>();
            if (exportSchedules != null)
            {
                foreach (var exportschedule in exportSchedules)
                {
                    result.Add((ExportSchedule) exportschedule);
                }
            }
            if (Log.IsDebugEnabled) Log.Debug("Finished retrieving exportschedule list ::", new object[0]);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAll()
        {
            if (Log.IsDebugEnabled) Log.Debug("ClearAll started", new object[0]);
            _exportScheduleCollection.DeleteAll();
            // After the collection is emptied, Rebuild compacts the database file. The stored
            // files for the same group are then removed as well.
            _db.Rebuild();
            ServiceFactory.FilePersistenceService.CleanAll(group);
            if (Log.IsDebugEnabled) Log.Debug("ClearAll completed", new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExportSchedule Get(string reportName)
        {
            // Matches ignoring case, so "Sales" and "SALES" find the same schedule. LiteDB returns
            // null when nothing matches.
            var result = _exportScheduleCollection.FindOne(x => x.ReportName.ToLower() == reportName.ToLower());
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            if (Log.IsDebugEnabled) Log.Debug("Starting ExportScheduleManager :: ", new object[0]);
            //Check for directory
            var path = Path.Combine(ServiceFactory.AppPath, group);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            var dbPath = Path.Combine(path, group + ".litedb");

            //open the DB
            try
            {
                // Shared mode opens the file for each operation, so other processes can use the
                // same database file.
                _db = new LiteDatabase("Filename=" + dbPath + "; Connection=shared");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            //get collection 'exportschedules'
            _exportScheduleCollection = _db.GetCollection<ExportSchedule>("exportschedules");

            Index();
            if (Log.IsDebugEnabled) Log.Debug("Completed ExportScheduleManager :: ", new object[0]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Shrink()
        {
        }

        /// <summary>
        /// Start calls this every time. EnsureIndex creates the ReportName index only when it is
        /// missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Index()
        {
            //Index on reportname
            _exportScheduleCollection.EnsureIndex(x => x.ReportName);
        }
    }
}
