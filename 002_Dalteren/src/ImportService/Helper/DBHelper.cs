/*
 * Keeps a per-job LiteDB file of reference entities and answers lookups against it while a job
 * imports data. Init must run first: it opens the job's database, binds the shared static
 * collection and builds its indexes. Bulk or single inserts fill the collection, and the Fetch
 * methods query it through a chain of fallback matches. Close disposes the database and clears the
 * file group. Since all state is static, only one job's database is open at a time, and each Init
 * replaces the previous handles.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Dalteren.Common;
using ImportService.PRIVERIO;
using Dalteren.PRIVERIO;
using LiteDB;

namespace ImportService.Helper
{
	public class DBHelper
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(DBHelper));
		private static FilePersistenceService _filePersistence = null;
		/// <summary>
		/// Used both as the folder name under AppPath that holds the job files and as the group
		/// name passed to CleanAll in Close.
		/// </summary>
		public static string FILE_GROUP = "IMPORTSVCREFFILE";
		private static LiteDatabase _db = null;
		private static ILiteCollection<GenericEntityDetail> _jobReferences = null;

		public static void Init(string jobId)
		{
			_filePersistence = ServiceFactory.FilePersistenceService;
			string groupPath = Path.Combine(ServiceFactory.AppPath, FILE_GROUP);
			if (!Directory.Exists(groupPath))
				Directory.CreateDirectory(groupPath);
			// Each job gets its own file named after jobId, so reusing a jobId reopens the same
			// file.
			string file = Path.Combine(groupPath, jobId + ".lite");

			ConnectionString cs = new ConnectionString()
			{
				Filename = file,
				Password = "analytics"
			};

			_db = new LiteDatabase(cs);
			// Every entity type is stored in this one collection and told apart by its EntityType
			// field, which each query below filters on.
			_jobReferences = _db.GetCollection<GenericEntityDetail>("Invoice");
			Index();
		}

		/// <summary>
		/// Must follow Init, since _db is null until then; CleanAll removes the whole group, not
		/// just this job's file.
		/// </summary>
		public static void Close()
		{
			_db.Dispose();
			_filePersistence.CleanAll(FILE_GROUP);
		}

		/// <summary>
		/// The false argument makes these indexes non-unique, so duplicate keys are allowed and the
		/// lookups below return the first match.
		/// </summary>
		public static void Index()
		{
			_jobReferences.EnsureIndex(x => x.FullName, false);
			_jobReferences.EnsureIndex(x => x.Name, false);
			_jobReferences.EnsureIndex(x => x.TrimmedFullName, false);
			_jobReferences.EnsureIndex(x => x.FirstName, false);
			_jobReferences.EnsureIndex(x => x.CompanyName, false);
			_jobReferences.EnsureIndex(x => x.VendorTaxIndent, false);
			_jobReferences.EnsureIndex(x => x.ResaleNumber, false);
			_jobReferences.EnsureIndex(x => x.AccountNumber, false);
			_jobReferences.EnsureIndex(x => x.CustomFieldValue, false);
			_jobReferences.EnsureIndex(x => x.ListID, false);
		}

		/// <summary>
		/// InsertBulk writes in batches of 5000; a count mismatch is only logged at debug level and
		/// the caller is not told.
		/// </summary>
		public static void BulkInsert(List<GenericEntityDetail> entityList)
		{
			var count = _jobReferences.InsertBulk(entityList, 5000);
			if (count != entityList.Count)
				LOG.Debug(String.Format("Error Batch inserting reference records {0} vs {1}", entityList.Count, count));
		}

		public static void Insert(GenericEntityDetail entityDetail)
		{
			// The new document id is cast to int, and a zero id is treated as a failed insert,
			// which is logged but not thrown.
			if ((int)_jobReferences.Insert(entityDetail) == 0)
				LOG.Debug("Error inserting reference record");
		}

		/// <summary>
		/// The lookup key is always builderContext.Name: it is trimmed and lowercased, with a
		/// second form that drops spaces. For example, " Acme Corp " becomes "acme corp" and
		/// "acmecorp". Each Find runs in LiteDB, and the EntityType filter runs afterward in memory
		/// through LINQ. Any exception is logged and the method falls through to the final return.
		/// </summary>
		public static GenericEntityDetail FetchEntity(BuilderContext builderContext, LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME)
		{
			IEnumerable<GenericEntityDetail> results = null;
			if (!String.IsNullOrEmpty(builderContext.Name))
			{
				try
				{
					var name = builderContext.Name.Trim();
					var nameLowerCase = name.ToLower();
					var trimmedNameLowerCase = nameLowerCase.Replace(" ", "");

					switch (lookUpStrategy)
					{
						// Tries FullName first, then Name unless StrictlyFullName is set, and
						// finally TrimmedFullName against the space-free key.
						case LookUpStrategy.FULL_NAME:
						case LookUpStrategy.EXACT_NAME:
							results = _jobReferences.Find(x => x.FullName == nameLowerCase)
							                        .Where(x => x.EntityType == builderContext.EntityType);

							if (results.Count() < 1 && !builderContext.StrictlyFullName)
							{
								results = _jobReferences.Find(x => x.Name == nameLowerCase)
								                        .Where(x => x.EntityType == builderContext.EntityType);
							}

							if (results.Count() < 1)
							{
								results = _jobReferences.Find(x => x.TrimmedFullName == trimmedNameLowerCase)
								                        .Where(x => x.EntityType == builderContext.EntityType);
							}
							break;
						case LookUpStrategy.TRIMMED_FULLNAME:
							// These two entity types match on TrimmedName; all others match on
							// TrimmedFullName.
							if (builderContext.EntityType == "Transaction" || builderContext.EntityType == "VendorBill")
								results = _jobReferences.Find(x => x.TrimmedName == trimmedNameLowerCase)
								                        .Where(x => x.EntityType == builderContext.EntityType);
							else
								results = _jobReferences.Find(x => x.TrimmedFullName == trimmedNameLowerCase)
								                        .Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.RESALE_NUMBER:
							results = _jobReferences.Find(x => x.ResaleNumber == nameLowerCase).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.VENDOR_TAX_ID:
							results = _jobReferences.Find(x => x.VendorTaxIndent == nameLowerCase).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.ACCOUNT_NUMBER:
							results = _jobReferences.Find(x => x.AccountNumber == nameLowerCase).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.FIRST_NAME:
							results = _jobReferences.Find(x => x.FirstName == nameLowerCase).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.COMPANY_NAME:
							results = _jobReferences.Find(x => x.CompanyName == nameLowerCase).Where(x => x.EntityType == builderContext.EntityType);
							break;
						// Looks up the lowercase key first and then the trimmed original-case key.
						// On a hit, it overwrites builderContext.Name, which the caller will see,
						// and delegates to FetchEntityByFullName.
						case LookUpStrategy.LOOKUP_DATA:
							string fullName = null;
							ImportJob.LookupDict.TryGetValue(nameLowerCase, out fullName);
							if (String.IsNullOrEmpty(fullName))
								ImportJob.LookupDict.TryGetValue(name, out fullName);
							
							if (!String.IsNullOrEmpty(fullName))
							{
								builderContext.Name = fullName;
								results = FetchEntityByFullName(builderContext);
							}
							else
								LOG.Debug("No look up data found : {0}", nameLowerCase);
							break;
						case LookUpStrategy.CUSTOM_FIELD:
							results = _jobReferences.Find(x => x.CustomFieldValue == nameLowerCase).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.GL_ACCOUNT_DEC:
							results = _jobReferences.Find(x => x.Desc == nameLowerCase).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.REF_NO:
							// Compares against LinkedTxnNumber as given, without the lowercasing
							// applied to Name.
							results = _jobReferences.Find(x => x.RefNumber == builderContext.LinkedTxnNumber).Where(x => x.EntityType == builderContext.EntityType);
							break;
						case LookUpStrategy.INITIAL:
							results = _jobReferences.Find(x => x.InitialStr == nameLowerCase).Where(x => x.EntityType == builderContext.EntityType);
							break;
						// Tries FullName and then Name, with no StrictlyFullName check and no
						// space-free fallback.
						default:
							results = _jobReferences.Find(x => x.FullName == nameLowerCase)
							                        .Where(x => x.EntityType == builderContext.EntityType);
							
							if (results.Count() < 1)
							{
								results = _jobReferences.Find(x => x.Name == nameLowerCase)
								                        .Where(x => x.EntityType == builderContext.EntityType);
							}
							break;
					}
				}
				catch (Exception e)
				{
					LOG.Error("EXCPETION", e, builderContext.Name, builderContext.EntityType.ToString(), lookUpStrategy.ToString());
				}
			}
			else
				LOG.Debug("Builder Name is empty. EntityType : {0}", builderContext.EntityType);

			// Returns null when nothing matched, when Name was empty, or when no results were
			// assigned before an exception.
			return (results == null || results.Count() <= 0) ? null : results.First<GenericEntityDetail>();
		}

		/// <summary>
		/// Returns the whole matching sequence rather than one entity. It tries FullName, then
		/// TrimmedFullName, then Name unless StrictlyFullName is set. It returns null without
		/// querying when the trimmed FullName is empty.
		/// </summary>
		public static IEnumerable<GenericEntityDetail> FetchEntityByFullName(BuilderContext builderContext)
		{
			IEnumerable<GenericEntityDetail> results = null;
			var trimmedFullName = BuilderUtils.TrimString(builderContext.FullName);
			if (!String.IsNullOrEmpty(trimmedFullName))
			{
				results = _jobReferences.Find(x => x.FullName == builderContext.FullName.ToLower())
				                        .Where(x => x.EntityType == builderContext.EntityType);
				
				if (results.Count() < 1)
				{
					results = _jobReferences.Find(x => x.TrimmedFullName == trimmedFullName)
					                        .Where(x => x.EntityType == builderContext.EntityType);
				}
				
				if (results.Count() < 1 && !builderContext.StrictlyFullName)
				{
					results = _jobReferences.Find(x => x.Name == builderContext.Name.ToLower())
					                        .Where(x => x.EntityType == builderContext.EntityType);
				}

				if (results.Count() < 1)
					LOG.Debug("No results for name : {0}", builderContext.Name);
			}

			return results;
		}

		/// <summary>
		/// Matches ListID against Name exactly as given, with no trimming or lowercasing, and
		/// returns null when Name is empty.
		/// </summary>
		public static IEnumerable<GenericEntityDetail> FetchEntityByID(BuilderContext builderContext)
		{
			IEnumerable<GenericEntityDetail> results = null;
			if (!String.IsNullOrEmpty(builderContext.Name))
			{
				results = _jobReferences.Find(x => x.ListID == builderContext.Name).Where(x => x.EntityType == builderContext.EntityType);

				if (results.Count() < 1)
					LOG.Debug("No results for name : {0}", builderContext.Name);
			}

			return results;
		}

		/// <summary>
		/// The stored RefNumber values are compared in lowercase, and the entity enum is matched
		/// through its ToString form.
		/// </summary>
		public static GenericEntityDetail FetchEntityByRefNo(string refNo, EntityType entity)
		{
			IEnumerable<GenericEntityDetail> results = null;
			if (!String.IsNullOrEmpty(refNo))
			{
				refNo = refNo.ToLower();
				results = _jobReferences.Find(x => x.RefNumber == refNo).Where(x => x.EntityType == entity.ToString());

				if (results.Count() < 1)
					LOG.Debug("No results for refNo : {0} {1}", refNo, entity);
			}
			return (results == null || results.Count() <= 0) ? null : results.First<GenericEntityDetail>();
		}

		/// <summary>
		/// Tries the full-name chain first, then treats the lowercased trimmed name as an
		/// AccountNumber, then as a NameNumber.
		/// </summary>
		public static GenericEntityDetail FetchAccount(BuilderContext builderContext)
		{
			IEnumerable<GenericEntityDetail> results = null;
			var trimmedName = BuilderUtils.TrimString(builderContext.Name);
			if (!String.IsNullOrEmpty(trimmedName))
			{
				results = FetchEntityByFullName(builderContext);

				trimmedName = trimmedName.ToLower();
				if (results.Count() < 1)
				{
					results = _jobReferences.Find(x => x.AccountNumber == trimmedName)
					                        .Where(x => x.EntityType == builderContext.EntityType);
				}

				if (results.Count() < 1)
				{
					results = _jobReferences.Find(x => x.NameNumber == trimmedName)
					                        .Where(x => x.EntityType == builderContext.EntityType);
				}

				if (results.Count() < 1)
				{
					// Uses the first token split on space, dot or hyphen as an account number, so
					// "1200 - Checking" tries "1200".
					var namePart = builderContext.Name.Split(new char[] {' ', '.', '-'});
					var name = namePart[0]?.Trim().ToLower();
					results = _jobReferences.Find(x => x.AccountNumber == name)
					                        .Where(x => x.EntityType == builderContext.EntityType);
				}
				
				if (results.Count() < 1)
				{
					// As the last fallback, removes every "from" and ":" before matching
					// NameNumber, so "transfer from:savings" becomes "transfer savings".
					trimmedName = trimmedName.Replace("from", "").Replace(":","");
					results = _jobReferences.Find(x => x.NameNumber == trimmedName)
					                        .Where(x => x.EntityType == builderContext.EntityType);
				}
			}

			return (results == null || results.Count() <= 0) ? null : results.First<GenericEntityDetail>();
		}
	}
}
