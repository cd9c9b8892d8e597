/*
 * Keeps import schedules in a LiteDB file named ImportSchedule.db inside an ImportSchedule folder
 * under the application path, and offers create, update, delete, lookup and clear operations on
 * them. Construction runs Start, which opens the database, gets the collection and indexes
 * AutomationName, so every other member relies on a constructed instance. Lookup and deletion
 * match AutomationName ignoring case, while Update finds the stored document through the Id that
 * Create assigns.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

using Dalteren.Common;
using ImportService.PRIVERIO;
using LiteDB;

namespace DalteRen.ImportService.Manager
{
    public class ImportScheduleManager: IBaseService
    {
        private static readonly SystemLogger Log = SystemLogger.getLogger(typeof(ImportScheduleManager));

        private static string group = "ImportSchedule";

        /// <summary>
        /// Lazily created shared instance; the getter builds it on first read, and building it
        /// opens the database file.
        /// </summary>
        private static volatile ImportScheduleManager instance;

        private LiteDatabase _db;

        private ILiteCollection<ImportSchedule> _importScheduleCollection;

        /// <summary>
        /// Opens the store at once through Start, so each instance built this way holds its own
        /// LiteDatabase on the same file.
        /// </summary>
        public ImportScheduleManager()
        {
            Start();
        }

        public static ImportScheduleManager Instance 
        {
            get
            {
                if (instance == null)
                {
                    instance = new ImportScheduleManager();
                }

                return instance;
            }
        }

        public int Count
        {
            get
            { 
                // Counts every document in the collection on each call; nothing is cached.
                return _importScheduleCollection.Count();
            }
        }

        public void Close()
        {
        }

        public void Shutdown()
        {
        }

        /// <summary>
        /// Replaces any Id already on the schedule with a fresh GUID string before the insert, so
        /// the caller cannot choose the key and inserting the same object twice adds two documents.
        /// </summary>
        public void Create(ImportSchedule importSchedule)
        {
            Guid newid = Guid.NewGuid();
            importSchedule.Id = newid.ToString();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("Creating import schedule: ");
            }
            _importScheduleCollection.Insert(importSchedule);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Import Schedule created.");
            }
        }

        public void Update(ImportSchedule importSchedule)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Update report schedule: ");
            }            
            // LiteDB matches the stored document by Id, so the schedule must carry the Id that
            // Create gave it.
            _importScheduleCollection.Update(importSchedule);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Import Schedule updated.");
            }
        }

        public void Delete(ImportSchedule importSchedule)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Delete import schedule: ");
            }            
            // Removes every schedule whose AutomationName equals the given one ignoring case, not
            // only one document; only AutomationName of the argument is read.
            _importScheduleCollection.DeleteMany(p => p.AutomationName.ToLower().Equals(importSchedule.AutomationName.ToLower()));
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Import Schedule deleted.");
            }
        }

        public List<ImportSchedule> GetAll()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Get all import schedules.");
            }
            var values = _importScheduleCollection.FindAll();
            List<ImportSchedule> importScheduledCons = new List<ImportSchedule>();
            if (values != null)
            {
                // Each row is cast back to ImportSchedule into a new list, so changes to the
                // returned list do not touch the collection.
                foreach (Object row in values)
                {
                    importScheduledCons.Add((ImportSchedule)row);
                }
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Import Schedules fetched");
            }
            return importScheduledCons;
        }

        /// <summary>
        /// Clear all data.
        /// </summary>
        public void ClearAll()
        {
            // Delete objects
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Clearing Import Schedules from db.");
            }
            // Order matters here: documents are deleted first, Rebuild then rewrites the database
            // file, and last the files the file persistence service keeps under the same
            // ImportSchedule group are removed.
            _importScheduleCollection.DeleteAll();
            _db.Rebuild();
            ServiceFactory.FilePersistenceService.CleanAll(group);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Import Schedules cleared");
            }
        }
        
        public ImportSchedule Get(string reportName)
        {           
            // Returns the first schedule whose AutomationName matches the argument ignoring case,
            // or null when none does.
            return _importScheduleCollection.FindOne(p => p.AutomationName.ToLower().Equals(reportName.ToLower()));
        }

        public void Start()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Initializing import schedule service.");
            }
            // The folder is created on first start so the database file can be written into it.
            string directory = Path.Combine(ServiceFactory.AppPath, group);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            string m_Path = Path.Combine(directory, group + ".db");
            try
            {
                // A failure to open is written to the console rather than rethrown.
                _db = new LiteDatabase(@"filename=" + m_Path + ";journal=false;");
            }
            catch (Exception dbe)
            {
                Console.WriteLine(dbe);
            }
            _importScheduleCollection = _db.GetCollection<ImportSchedule>("ImportSchedule");
            // Runs on every start; EnsureIndex leaves an index that already exists in place.
            Index();
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Import Schedulee service initialized.");
            }
        }

        public void Shrink()
        {
        }

        public void Index()
        {
            _importScheduleCollection.EnsureIndex(k => k.AutomationName);
        }
    }
}
