using ExportService.PRIVERIO;
using LiteDB;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO;

namespace DalteRen.ExportService.Manager
{
    /// <summary>
    /// ExportScheduleManager manages the database repository interaction for the export schedules.
    /// Uses the lite db is the file repository.
    /// </summary>
    public class ExportScheduleManager : IBaseService
    {
        #region Private Members

        private static readonly SystemLogger Log = SystemLogger.getLogger(typeof(ExportScheduleManager));
        private LiteDatabase _db;
        private LiteCollection<ExportSchedule> _exportScheduleCollection;
        /// <summary>
        /// Used as the folder name, the database file name stem and the persistence group cleared
        /// by ClearAll.
        /// </summary>
        static string group = "dalteren_tds";
        private static volatile ExportScheduleManager instance;
        private static readonly object instanceLock = new object();

        #endregion

        #region Public Members

        /// <summary>
        /// Constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExportScheduleManager()
        {
            Start();
        }

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static ExportScheduleManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The check is repeated under a lock so only one instance opens the database file.
                if (instance == null)
                {                                      
                    lock (instanceLock)
                    {
                        // The constructor opens the database, so the first Instance access does
                        // file I/O.
                        if (instance == null)
                            instance = new ExportScheduleManager();                                       
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Count of database records.
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _exportScheduleCollection.Count();
            }
        }

        ///<inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
        }

        ///<inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Shutdown()
        {
        }

        /// <summary>
        /// Creates a schedule record and inserts into the database.
        /// </summary>
        /// <param name="exportSchedule"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Create(ExportSchedule exportSchedule)
        {
            var guid = Guid.NewGuid();
            // Any id already on the schedule is replaced by a new GUID before insert.
            exportSchedule.Id = guid.ToString();
            if (Log.IsDebugEnabled) Log.Debug("Schedule create called!");
            _exportScheduleCollection.Insert(exportSchedule);
            if (Log.IsDebugEnabled) Log.Debug("Schedule create complete!");
        }

        /// <summary>
        /// Updates the schedule record in the database.
        /// </summary>
        /// <param name="exportSchedule"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(ExportSchedule exportSchedule)
        {

            if (Log.IsDebugEnabled) Log.Debug("Schedule update called!");
            // LiteDB matches the record by its Id, so the schedule must carry the id assigned on
            // Create.
            _exportScheduleCollection.Update(exportSchedule);
            if (Log.IsDebugEnabled) Log.Debug("Schedule update complete!");
        }

        /// <summary>
        /// Delete the schedule records based on the report name as a uniq id!
        /// </summary>
        /// <param name="exportSchedule"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Delete(ExportSchedule exportSchedule)
        {
            if (Log.IsDebugEnabled) Log.Debug("Schedule delete called!");
            // Report name is compared case-insensitively, so every schedule whose name differs
            // only in case is removed; a null report name throws.
            _exportScheduleCollection.Delete(x => x.ReportName.ToLower().Equals(exportSchedule.ReportName.ToLower()));
            if (Log.IsDebugEnabled) Log.Debug("Schedule delete complete!");
        }

        /// <summary>
        /// Get all the schedule records from the database.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ExportSchedule> GetAll()
        {
            if (Log.IsDebugEnabled) Log.Debug("Schedule fetch all called!");
            var query = _exportScheduleCollection.FindAll();

            var resultList = new List<ExportSchedule>();
            if (query != null)
            {
                foreach (var entry in query)
                {
                    resultList.Add(entry);
                }
            }
            if (Log.IsDebugEnabled) Log.Debug("Schedule fetch all complete!");
            return resultList;
        }

        /// <summary>
        /// Clears all the database records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAll()
        {
            if (Log.IsDebugEnabled) Log.Debug("Schedules clear called!");
            // Records are deleted before shrinking so the file is compacted after the removal.
            _exportScheduleCollection.Delete(Query.All());
            _db.Shrink();
            // Files kept under the same group name are also removed alongside the records.
            ServiceFactory.FilePersistenceService.CleanAll(group);
            if (Log.IsDebugEnabled) Log.Debug("Schedules clear complete!");
        }

        /// <summary>
        /// Fetch record by the schedule name.
        /// </summary>
        /// <param name="reportName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExportSchedule Get(string reportName)
        {
            // Case-insensitive match; when several names differ only in case, any one of them may
            // be returned.
            var entity = _exportScheduleCollection.FindOne(x => x.ReportName.ToLower().Equals(reportName.ToLower()));
            return entity;
        }

        /// <summary>
        /// Start method will get called when service starts and initializes the database.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            if (Log.IsDebugEnabled) Log.Debug("Starting the schedule manager!");
            // Creates the folder if missing since LiteDB will not create parent directories.
            var appPath = Path.Combine(ServiceFactory.AppPath, group);
            if (!Directory.Exists(appPath))
            {
                Directory.CreateDirectory(appPath);
            }
            
            string dbpath = Path.Combine(appPath, group + ".dalteren_tds");
            try
            {
                // Direct connection mode opens the file exclusively for this process.
                _db = new LiteDatabase(@"Filename="+ dbpath+ "; Connection = direct");
            }
            catch (Exception ex)
            {
                // A failure here is only written to the console; _db stays null and the next line
                // throws.
                Console.WriteLine(ex);
            }
            _exportScheduleCollection = _db.GetCollection<ExportSchedule>("ExportSchedule");
            Index();
            if (Log.IsDebugEnabled) Log.Debug("Schedule manager started!");
        }

        /// <summary>
        /// Sort of maintenance function not much of use here
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Shrink()
        {
        }

        /// <summary>
        /// Creates indexes necessary for the query fetch and execution
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Index()
        {
            // Indexes ReportName, the key used by Get and Delete.
            _exportScheduleCollection.EnsureIndex(x => x.ReportName);
        }

        #endregion
    }
}
