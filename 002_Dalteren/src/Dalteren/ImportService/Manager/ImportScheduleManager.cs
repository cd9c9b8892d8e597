/*
 * Stores import schedules in a LiteDB file kept in a "Schedules" folder under the application
 * path, through one instance that is created the first time Instance is read. The constructor
 * calls Start, which creates the folder, opens the database, gets the "import_schedule" collection
 * and indexes AutomationName. Every other member uses that collection, so Start must have run
 * first. Get and Delete find schedules by AutomationName, ignoring case. Update finds them by the
 * Id that Create assigns. ClearAll empties the collection, shrinks the file and cleans the same
 * group in file persistence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LiteDB;
using ImportService.PRIVERIO;
using Dalteren.Common;
using System.Linq;

namespace DalteRen.ImportService.Manager
{
	public class ImportScheduleManager : IBaseService
	{
		private static readonly SystemLogger Log = SystemLogger.getLogger(typeof(ImportScheduleManager));

		/// <summary>
		/// Used as the folder name, the file name and the persistence group in ClearAll, so all
		/// three stay in step.
		/// </summary>
		private static string group = "Schedules";
		
		/// <summary>
		/// Instance sets this on its first read; later reads return the same object.
		/// </summary>
		private static volatile ImportScheduleManager instance;

		private LiteDatabase _db;

		private LiteCollection<ImportSchedule> _importScheduleCollection;

		public ImportScheduleManager()
		{
			Start();
		}

		public static ImportScheduleManager Instance 
		{
			get
			{
				if (instance == null)
					instance = new ImportScheduleManager();

				return instance;
			}
		}
      
		public void Close()
		{
			throw new NotSupportedException();
		}

		public int Count
		{
			get
			{
				return _importScheduleCollection.Count();
			}
		}
      
		public void Shutdown()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Any Id the caller set is replaced by a new GUID string before the insert, so the
		/// caller's object carries the stored Id afterwards.
		/// </summary>
		public void Create(ImportSchedule importSchedule)
		{
			var guid = Guid.NewGuid();
			importSchedule.Id = guid.ToString();

			if (Log.IsDebugEnabled)
				Log.Debug("Inside Create", new object[0]);

			_importScheduleCollection.Insert(importSchedule);

			if (Log.IsDebugEnabled)
				Log.Debug("Inside Create - end", new object[0]);
		}

		/// <summary>
		/// LiteDB matches on the document Id, so the schedule should come from Create, Get or
		/// GetAll.
		/// </summary>
		public void Update(ImportSchedule importSchedule)
		{
			if (Log.IsDebugEnabled)
				Log.Debug("Inside Update", new object[0]);

			_importScheduleCollection.Update(importSchedule);

			if (Log.IsDebugEnabled)
				Log.Debug("Inside Update - end", new object[0]);
		}

		/// <summary>
		/// Removes every stored schedule whose AutomationName equals the given one ignoring case,
		/// so "Daily" also removes "DAILY".
		/// </summary>
		public void Delete(ImportSchedule importSchedule)
		{
			if (Log.IsDebugEnabled)
				Log.Debug("Inside Delete", new object[0]);

			_importScheduleCollection.Delete(e => e.AutomationName.ToLower() == importSchedule.AutomationName.ToLower());

			if (Log.IsDebugEnabled)
				Log.Debug("Inside Delete - end", new object[0]);
		}

		/// <summary>
		/// Copies the FindAll results into a new list; an empty collection gives an empty list.
		/// </summary>
		public List<ImportSchedule> GetAll()
		{
			if (Log.IsDebugEnabled)
				Log.Debug("Inside GetAll", new object[0]);

			var rows = _importScheduleCollection.FindAll();

            List<ImportSchedule> importSchedules = new List<ImportSchedule>();

            if(rows != null)
            {
                foreach(object row in rows)
                {
                    importSchedules.Add((ImportSchedule)row);
                }
            }

			if (Log.IsDebugEnabled)
				Log.Debug("Inside GetAll - end", new object[0]);

			return importSchedules;
		}


		public void ClearAll()
		{
			if (Log.IsDebugEnabled)
				Log.Debug("Inside ClearAll", new object[0]);

			// Documents are deleted first so that Shrink can reclaim their space; then the group's
			// files are cleaned.
			_importScheduleCollection.Delete(Query.All());
			_db.Shrink();
			ServiceFactory.FilePersistenceService.CleanAll(group);

			if (Log.IsDebugEnabled)
				Log.Debug("Inside ClearAll - end", new object[0]);
		}

		/// <summary>
		/// reportName is compared with AutomationName, both lowercased, and the first match is
		/// returned.
		/// </summary>
		public ImportSchedule Get(string reportName)
		{
			return _importScheduleCollection.FindOne(e => e.AutomationName.ToLower() == reportName.ToLower());
		}

		public void Start()
		{
			if (Log.IsDebugEnabled)
				Log.Debug("Inside Start ", new object[0]);

			var database = Path.Combine(ServiceFactory.AppPath, group);

			if (!Directory.Exists(database))
				Directory.CreateDirectory(database);

			// With the defaults this gives AppPath\Schedules\Schedules.ld.
			var db = Path.Combine(database, group + ".ld");

			try
			{
				_db = new LiteDatabase(@"FileName=" + db + ";Password=null");
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
			_importScheduleCollection = _db.GetCollection<ImportSchedule>("import_schedule");

			Index();

			if (Log.IsDebugEnabled)
				Log.Debug("Inside Start - end", new object[0]);
		}

		public void Shrink()
		{
		}

        /// <summary>
        /// Start calls this after it gets the collection, so lookups by AutomationName can use the
        /// index.
        /// </summary>
        public void Index()
        {
            _importScheduleCollection.EnsureIndex(e => e.AutomationName);
        }
    }
}
