/*
 * Keeps a per-job LiteDB file of GenericEntityDetail records and answers lookups against it. Init
 * must run before anything else: it opens the job's database file, binds the shared static
 * collection and indexes its key fields. Rows enter through Insert or BulkInsert, and the Fetch
 * methods query that same collection, filter by the context's entity type and try several fields
 * in turn until one matches. Close disposes the database and cleans the file group. Because all
 * state is static, a second Init replaces the handles opened by the first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ImportService.PRIVERIO;
using LiteDB;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Helper
{

	public class DBHelper
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(DBHelper));
		private static FilePersistenceService _filePersistence = null;

		/// <summary>
		/// Names both the folder under the app path that holds the job databases and the group
		/// handed to CleanAll in Close.
		/// </summary>
		public static String FILE_GROUP = "lite_format_full_caption";
		private static LiteDatabase _db = null;
		/// <summary>
		/// The "idx_ref" collection that every insert and lookup uses; it is null until Init runs,
		/// so any other call made before Init fails.
		/// </summary>
		private static LiteCollection<GenericEntityDetail> _jobReferences = null;

		/// <summary>
		/// The job id becomes the file name, so job "42" opens
		/// &lt;AppPath&gt;/lite_format_full_caption/42.db, and reopening the same id reuses that
		/// file.
		/// </summary>
		public static void Init(String jobId)
		{
			_filePersistence = ServiceFactory.FilePersistenceService;
			var outputFolder = Path.Combine(ServiceFactory.AppPath, FILE_GROUP);
			if (!Directory.Exists(outputFolder))
			{
				Directory.CreateDirectory(outputFolder);
			}
			var filename = Path.Combine(outputFolder, jobId + ".db");

			_db = new LiteDatabase(new ConnectionString()
			{
				Filename = filename,
				Password = "DB_PASSWORD_PLACEHOLDER"
			});

			_jobReferences = _db.GetCollection<GenericEntityDetail>("idx_ref");

			// Runs after the collection is bound, because Index works on _jobReferences.
			Index();
		}

		/// <summary>
		/// The database is disposed before CleanAll is called on the same group, so the file is no
		/// longer held open by this class at that point.
		/// </summary>
		public static void Close()
		{
			_db.Dispose();
			_filePersistence.CleanAll(FILE_GROUP);
		}

		public static void Index()
		{
			// These indexes cover the fields that the name, number and ID lookups below compare
			// against.
			_jobReferences.EnsureIndex(x => x.FullName);
			_jobReferences.EnsureIndex(x => x.Name);
			_jobReferences.EnsureIndex(x => x.TrimmedFullName);
			_jobReferences.EnsureIndex(x => x.FirstName);
			_jobReferences.EnsureIndex(x => x.CompanyName);
			_jobReferences.EnsureIndex(x => x.VendorTaxIndent);
			_jobReferences.EnsureIndex(x => x.ResaleNumber);
			_jobReferences.EnsureIndex(x => x.AccountNumber);
			_jobReferences.EnsureIndex(x => x.CustomFieldValue);
			_jobReferences.EnsureIndex(x => x.ListID);
		}

		/// <summary>
		/// A count mismatch is only logged at debug level and is not thrown, so the caller gets no
		/// signal of a partial insert.
		/// </summary>
		public static void BulkInsert(List<GenericEntityDetail> entityList)
		{
			int affectedRows = _jobReferences.InsertBulk(entityList);

			if (affectedRows != entityList.Count)
			{
				LOG.Debug("Bulk destination-vendor-map insert affected rows {0}, but should be {1}", entityList.Count, affectedRows);
			}
		}

		public static void Insert(GenericEntityDetail entityDetail)
		{
			// The returned document id is cast to int; an id of zero is logged but the method
			// still returns normally.
			var id = (int)_jobReferences.Insert(entityDetail);
			if (id == 0)
			{
				LOG.Debug("Insert of destination-vendor-map returns null");
			}
		}

		#region FIND ENTITY


		/// <summary>
		/// Returns the first match for the context's Name under the chosen strategy, or null when
		/// the name is empty, nothing matches or the lookup throws.
		/// </summary>
		public static GenericEntityDetail FetchEntity(BuilderContext builderContext, LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME)
		{
			IEnumerable<GenericEntityDetail> entities = null;


			if (!String.IsNullOrEmpty(builderContext.Name))
			{
				try
				{

					var name = builderContext.Name.Trim();
					// Trimmed and lower-cased, so stored keys must be lower case for any
					// match; the trimmed original only feeds the second LookupDict try.
					var lower_name = name.ToLower();
					// For " John Smith " the steps give name "John Smith", lower_name "john smith"
					// and trimmed_name "johnsmith".
					var trimmed_name = lower_name.Replace(" ", "");

					switch (lookUpStrategy)
					{
						// FULL_NAME and EXACT_NAME share one chain: FullName first, then Name
						// unless StrictlyFullName is set, and finally TrimmedFullName with spaces
						// removed.
						case LookUpStrategy.FULL_NAME:
						case LookUpStrategy.EXACT_NAME:
							entities = _jobReferences.Find(x => x.FullName == lower_name).Where(x => x.EntityType == builderContext.EntityType);

							if (entities.Count() < 1 && !builderContext.StrictlyFullName)
							{
								entities = _jobReferences.Find(x => x.Name == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							}
							if (entities.Count() < 1)
							{
								entities = _jobReferences.Find(x => x.TrimmedFullName == trimmed_name).Where(x => x.EntityType == builderContext.EntityType);
							}
							break;
						case LookUpStrategy.TRIMMED_FULLNAME:
							// Employees and vendors are matched on TrimmedName; every other entity
							// type is matched on TrimmedFullName.
							if (builderContext.EntityType == EntityType.EMPLOYEE.ToString() ||
								builderContext.EntityType == EntityType.VENDOR.ToString())
							{
								entities = _jobReferences.Find(x => x.TrimmedName == trimmed_name)
															.Where(x => x.EntityType == builderContext.EntityType);
							}
							else
							{
								entities = _jobReferences.Find(x => x.TrimmedFullName == trimmed_name)
															.Where(x => x.EntityType == builderContext.EntityType);
							}
							break;
						case LookUpStrategy.RESALE_NUMBER:
							entities = _jobReferences.Find(x => x.ResaleNumber == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.VENDOR_TAX_ID:
							entities = _jobReferences.Find(x => x.VendorTaxIndent == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.ACCOUNT_NUMBER:
							entities = _jobReferences.Find(x => x.AccountNumber == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.FIRST_NAME:
							entities = _jobReferences.Find(x => x.FirstName == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.COMPANY_NAME:
							entities = _jobReferences.Find(x => x.CompanyName == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							break;
						// Maps the input through ImportJob.LookupDict, trying the lower-cased key
						// first and then the trimmed original.
						case LookUpStrategy.LOOKUP_DATA:
							String mappedString;
							ImportJob.LookupDict.TryGetValue(lower_name, out mappedString);
							if (string.IsNullOrEmpty(mappedString))
							{
								ImportJob.LookupDict.TryGetValue(name, out mappedString);
							}
							if (!string.IsNullOrEmpty(mappedString))
							{
								// This overwrites the caller's Name. FetchEntityByFullName matches
								// on FullName first and uses the new Name only in its last,
								// non-strict fallback.
								builderContext.Name = mappedString;
								entities = DBHelper.FetchEntityByFullName(builderContext);
							}
							else
							{
								LOG.Debug("LookupDict[{0}] is not found", lower_name);
							}
							break;
						case LookUpStrategy.CUSTOM_FIELD:
							entities = _jobReferences.Find(x => x.CustomFieldValue == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.GL_ACCOUNT_DEC:
							entities = _jobReferences.Find(x => x.Desc == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							break;
						// Compares RefNumber with LinkedTxnNumber as given, with no lower-casing,
						// yet this case is still only reached when Name is non-empty.
						case LookUpStrategy.REF_NO:
							entities = _jobReferences.Find(x => x.RefNumber == builderContext.LinkedTxnNumber)
														.Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.INITIAL:
							entities = _jobReferences.Find(x => x.InitialStr == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							break;
						// Unlisted strategies try FullName and then Name. StrictlyFullName is not
						// checked here and there is no trimmed fallback.
						default:
							entities = _jobReferences.Find(x => x.FullName == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							if (entities.Count() < 1)
							{
								entities = _jobReferences.Find(x => x.Name == lower_name).Where(x => x.EntityType == builderContext.EntityType);
							}

							break;
					}
				}
				catch (Exception ex)
				{
					LOG.Error("FetchEntity by Name ({0}) type({1}) lookUpStrategy({2})",
						ex, builderContext.Name, builderContext.EntityType.ToString(), lookUpStrategy.ToString());

				}

			}
			else
			{
				LOG.Debug("Fetch entity name is empty, entity type {0}", builderContext.EntityType.ToString());
			}

			// When several rows match, the first one enumerated is returned.
			return (entities == null || entities.Count() <= 0) ? null :
				entities.First();
		}

		/// <summary>
		/// Returns null when the trimmed FullName is empty; otherwise it returns a sequence that
		/// may be empty. The order is FullName, then TrimmedFullName, then Name unless
		/// StrictlyFullName is set.
		/// </summary>
		public static IEnumerable<GenericEntityDetail> FetchEntityByFullName(BuilderContext builderContext)
		{
			IEnumerable<GenericEntityDetail> entities = null;

			var trimmedFullName = BuilderUtils.TrimString(builderContext.FullName);

			if (!String.IsNullOrEmpty(trimmedFullName))
			{
				entities = _jobReferences.Find(x => x.FullName == builderContext.FullName.ToLower()).Where(x => x.EntityType == builderContext.EntityType);
				if (entities.Count() < 1)
				{
					entities = _jobReferences.Find(x => x.TrimmedFullName == trimmedFullName).Where(x => x.EntityType == builderContext.EntityType);
				}
				if (entities.Count() < 1 && !builderContext.StrictlyFullName)
				{
					entities = _jobReferences.Find(x => x.Name == builderContext.Name.ToLower()).Where(x => x.EntityType == builderContext.EntityType);
				}
				if (entities.Count() < 1)
				{
					LOG.Debug("FetchEntityFullName name({0}) not found", builderContext.Name);
				}
			}

			return entities;
		}

		/// <summary>
		/// Matches ListID against Name exactly, with no case change, and returns null rather than
		/// an empty sequence when Name is empty.
		/// </summary>
		public static IEnumerable<GenericEntityDetail> FetchEntityByID(BuilderContext builderContext)
		{
			IEnumerable<GenericEntityDetail> entities = null;

			if (!String.IsNullOrEmpty(builderContext.Name))
			{
				entities = _jobReferences.Find(x => x.ListID == builderContext.Name)
											.Where(x => x.EntityType == builderContext.EntityType);
				if (entities.Count() < 1)
				{
					LOG.Debug("FetchEntityID name({0}) not found", builderContext.Name);
				}
			}

			return entities;
		}

		/// <summary>
		/// The ref number is lower-cased before matching, and the entity type is compared by its
		/// enum name string.
		/// </summary>
		public static GenericEntityDetail FetchEntityByRefNo(String refNo, EntityType entity)
		{

			IEnumerable<GenericEntityDetail> entities = null;

			if (!String.IsNullOrEmpty(refNo))
			{
				refNo = refNo.ToLower();
				entities = _jobReferences.Find(x => x.RefNumber == refNo).Where(x => x.EntityType == entity.ToString());
				if (entities.Count() < 1)
				{
					LOG.Debug("FetchEntityRefNo refno({0}) type({1}) not found", refNo, entity);
				}
			}
			return (entities == null || entities.Count() <= 0) ? null :
				entities.First();

		}

		/// <summary>
		/// Tries the full-name chain, then AccountNumber, then NameNumber, then the first segment
		/// of Name as an account number, and last NameNumber with parentheses removed. It returns
		/// the first hit or null.
		/// </summary>
		public static GenericEntityDetail FetchAccount(BuilderContext builderContext)
		{
			IEnumerable<GenericEntityDetail> entities = null;

			var trimmedName = BuilderUtils.TrimString(builderContext.Name);
			if (!String.IsNullOrEmpty(trimmedName))
			{
				// Returns null when FullName is blank, so an empty sequence stands in for it;
				// that sequence is then tested with Count.
				entities = FetchEntityByFullName(builderContext) ?? Enumerable.Empty<GenericEntityDetail>();

				trimmedName = trimmedName.ToLower();

				if (entities.Count() < 1)
				{
					entities = _jobReferences.Find(x => x.AccountNumber == trimmedName)
												.Where(x => x.EntityType == builderContext.EntityType);

				}

				if (entities.Count() < 1)
				{

					entities = _jobReferences.Find(x => x.NameNumber == trimmedName)
												.Where(x => x.EntityType == builderContext.EntityType);
				}

				if (entities.Count() < 1)
				{
					// Splitting on space, dot and hyphen turns "1200 - Cash" into the segments
					// "1200", "", "", "", "Cash", so "1200" is tried as the account number.
					var segs = builderContext.Name.Split(new[] { ' ', '.', '-' });
					var name = segs[0]?.Trim().ToLower();
					entities = _jobReferences.Find(x => x.AccountNumber == name).Where(x => x.EntityType == builderContext.EntityType);
				}

				if (entities.Count() < 1)
				{
					// Removing parentheses turns "cash (1200)" into "cash 1200" for a final
					// NameNumber comparison.
					trimmedName = trimmedName.Replace("(", "").Replace(")", "");
					entities = _jobReferences.Find(x => x.NameNumber == trimmedName)
												.Where(x => x.EntityType == builderContext.EntityType);
				}


			}
			return (entities == null || entities.Count() <= 0) ? null : entities.First();
		}

		#endregion FIND ENTITY
	}
}
