/*
 * Gathers reference names and warms reference data before a journal entry, trial balance, check,
 * statement charge or bill payment import. Each Populate method casts the job's entities to one
 * concrete type and builds a map from EntityType to the distinct names in one column. It also
 * picks which reference entity types to load in full, mostly from the lookup strategies in the
 * job's ImportSetting. Four of the methods load those types in a Parallel.ForEach. The bill
 * payment method loads them one after another. The returned map holds only the collected names,
 * and the loading affects the rest of the program only through BufferManager and
 * PaginateAndFetchAll.
 */
using QBService;
using Dalteren;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// Collects journal entry names and loads Account, plus Customer, Vendor or Employee when
        /// their lookup is on, so that fuzzy account matches can be added. NoInlining keeps this
        /// method as a separate call frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateJERefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Filled entirely before the parallel loop starts; no iteration writes to it.
            Dictionary<EntityType, List<string>> retVal = new Dictionary<EntityType, List<string>>();

            // Cast throws InvalidCastException if any element is not a JournalEntryEntity, so the
            // caller must pass a list of one kind.
            List<JournalEntryEntity> listJournalEntity = priverioEntities.Cast<JournalEntryEntity>().ToList();
            List<EntityType> parallelEntityList = new List<EntityType>();

            // Distinct compares strings by exact, case-sensitive value and keeps one null, so
            // "100" and "100 " stay as two entries. The list is stored under the JournalEntry key,
            // not under Account.
            var listJEAccountNum = listJournalEntity.Select(curr => curr.EntryAccount).Distinct().ToList();
            retVal.Add(EntityType.JournalEntry, listJEAccountNum);

            // Account is always loaded because the matching step inside the loop reads the Account
            // buffer.
            parallelEntityList.Add(EntityType.Account);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.OFF)
            {
                parallelEntityList.Add(EntityType.Customer);
            }
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.OFF)
            {
                parallelEntityList.Add(EntityType.Vendor);
            }
            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.OFF)
            {
                parallelEntityList.Add(EntityType.Employee);
            }


            // Currency, Class and Entity names are only collected here. They are never added to
            // the parallel list, so they are not loaded in this method.
            var listJECurrency = listJournalEntity.Select(curr => curr.EntryCurrency).Distinct().ToList();
            retVal.Add(EntityType.Currency, listJECurrency);

            var listJEClass = listJournalEntity.Select(curr => curr.EntryClass).Distinct().ToList();
            retVal.Add(EntityType.Class, listJEClass);

            var listJEVendor = listJournalEntity.Select(curr => curr.EntityName).Distinct().ToList();
            retVal.Add(EntityType.Entity, listJEVendor);

            // RefThreadCount caps concurrent iterations: -1 means no limit, and 0 makes the
            // ParallelOptions setter throw ArgumentOutOfRangeException.
            int numOfThreads = job.JobContext.RefThreadCount;
            var options = new ParallelOptions()
            {
                MaxDegreeOfParallelism = numOfThreads,
            };

            // ForEach returns only after every entity type has been handled, and exceptions from
            // iterations come back wrapped in an AggregateException.
            Parallel.ForEach(parallelEntityList, options, (entityType) =>
            {
                // Each iteration asks for the buffer again, and later steps add to whatever
                // instance it returns.
                var dictionary = BufferManager.GetFineTunedReferenceBuffer();
                var imports = Session.CurrentSession.GetImportListFromCurrentSession(job.JobContext.ImportEntityType, job.JobContext.ImportOperation);

                List<PRIVERIOEntity> itemImportList = imports.Values.Where(se => se.EntityName.Equals(job.JobContext.ImportEntityType)).ToList();

                // int.Equals(object) is true only when SourceId is an int equal to 1, so a boxed
                // long or short with value 1 takes the other branch.
                if (1.Equals(job.JobContext.UserSelectedSource.SourceId))
                {
                    // string.Empty is passed as the third argument, so no specific page or name is
                    // requested here.
                    List<PRIVERIOEntity> referencePageEntities = new ExcelImportController().GetPRIVERIOEntities(job, entityType, string.Empty); 
                    dictionary.AddRangeToDictionary(referencePageEntities);
                }
                else
                {
                    // In this branch the result goes wherever PaginateAndFetchAll stores it; the
                    // local buffer is not written here.
                    PaginateAndFetchAll(job, entityType);
                }

                // Only the Account iteration does matching; the other entity types are loaded and
                // nothing more.
                if(entityType == EntityType.Account)
                {
                    foreach (var coaAccount in listJEAccountNum)
                    {
                        // Matching runs only for strategies other than OFF and EXACT_NAME, so an
                        // EXACT_NAME account adds nothing here.
                        if (job.JobContext.ImportSetting.AccountLookUpStrategy != LookUpStrategy.OFF
                                 && job.JobContext.ImportSetting.AccountLookUpStrategy != LookUpStrategy.EXACT_NAME) // COA ACcount Search Only
                        {
                            // Copies the buffered Account values into a new list on each pass, so
                            // every account number is matched against the same snapshot plus any
                            // accounts added in earlier passes.
                            Account matchAccount = job.AccountMappingController.LookForMatch<Account>(new List<Account>(dictionary[EntityType.Account].Values.Cast<Account>()), coaAccount,
                                    job.JobContext.ImportSetting.AccountLookUpStrategy);
                            if (matchAccount != null)
                            {
                                // The buffer can receive the matched account under that account's
                                // own key, which is not necessarily the imported number.
                                dictionary.AddToDictionary(matchAccount);
                            }
                            else if (matchAccount == null && job.JobContext.ImportSetting.CreateAccountForReferences)
                            {
                                // With no match and CreateAccountForReferences set, a placeholder
                                // account is buffered whose Number and Name are both the raw
                                // value, e.g. "6000" becomes Number "6000", Name "6000".
                                dictionary.AddToDictionary(new Account { Number = coaAccount, Name = coaAccount });
                            }
                        }
                    }
                }

            });
            return retVal;
        }


        /// <summary>
        /// Trial balance version: it collects only account numbers and loads the same reference
        /// types as the journal path, without any matching step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateTBRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> retVal = new Dictionary<EntityType, List<string>>();

            List<TrialBalanceEntity> listTBEntity = priverioEntities.Cast<TrialBalanceEntity>().ToList();
            List<EntityType> parallelEntityList = new List<EntityType>();

            var listAccountNum = listTBEntity.Select(curr => curr.AccountNumber).Distinct().ToList();
            // Numbers go under the JournalEntry key, as in the journal entry method, so callers
            // read them from the same key for both import kinds.
            retVal.Add(EntityType.JournalEntry, listAccountNum);

            parallelEntityList.Add(EntityType.Account);
           
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.OFF)
            {
                parallelEntityList.Add(EntityType.Customer);
            }
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.OFF)
            {
                parallelEntityList.Add(EntityType.Vendor);
            }
            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.OFF)
            {
                parallelEntityList.Add(EntityType.Employee);
            }

            int numOfThreads = job.JobContext.RefThreadCount;
            var options = new ParallelOptions()
            {
                MaxDegreeOfParallelism = numOfThreads,
            };
            // Each iteration only loads data; nothing here changes retVal.
            Parallel.ForEach(parallelEntityList, options, (entityType) =>
            {
                var dictionary = BufferManager.GetFineTunedReferenceBuffer();

                if (1.Equals(job.JobContext.UserSelectedSource.SourceId))
                {
                    List<PRIVERIOEntity> referencePageEntities = new ExcelImportController().GetPRIVERIOEntities(job, entityType, string.Empty);
                    dictionary.AddRangeToDictionary(referencePageEntities);
                }
                else
                {
                    PaginateAndFetchAll(job, entityType);
                }

            });
            return retVal;
        }

        /// <summary>
        /// Check version: it collects class, customer, item, entity, currency, class and site
        /// names, and loads the types whose lookup needs full lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateCheckRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> retVal = new Dictionary<EntityType, List<string>>();

            List<CheckEntity> listCheckEntity = priverioEntities.Cast<CheckEntity>().ToList();
            List<EntityType> parallelEntityList = new List<EntityType>();

            // The Check key holds the check-level class names, and those same names also appear
            // again in the Class list below.
            var listCheckEntityClass = listCheckEntity.Select(curr => curr.EntityClass).Distinct().ToList();
            retVal.Add(EntityType.Check, listCheckEntityClass);

            // OFF and EXACT_NAME need only the names. Any other strategy needs every customer for
            // matching, so Customer is loaded in full instead.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.OFF
                || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME) 
            {
                var listCheckEntityCustomers = listCheckEntity.Select(curr => curr.EntityCustomer).Distinct().ToList();
                // Each column is deduplicated separately before joining, so a name present in both
                // customer and job customer appears twice.
                listCheckEntityCustomers.AddRange(listCheckEntity.Select(curr => curr.EntityJobCustomer).Distinct().ToList());
                retVal.Add(EntityType.Customer, listCheckEntityCustomers);
            }
            else
            {
                parallelEntityList.Add(EntityType.Customer);
            }

            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.OFF)
            {
                parallelEntityList.Add(EntityType.Vendor);
            }
            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.OFF)
            {
                parallelEntityList.Add(EntityType.Employee);
            }

            List<string> listCheckEntityItems = listCheckEntity.Select(curr => curr.ChargeItem).Distinct().ToList();
            retVal.Add(EntityType.Item, listCheckEntityItems);

            List<string> listCheckEntityNames = listCheckEntity.Select(curr => curr.EntityName).Distinct().ToList();
            retVal.Add(EntityType.Entity, listCheckEntityNames);

            // Account and SalesRep are loaded for every check import regardless of settings.
            parallelEntityList.Add(EntityType.Account);
            parallelEntityList.Add(EntityType.SalesRep);

            // The count is above zero whenever at least one row has ITEM type, even if all its
            // units are null, because Distinct keeps a single null.
            var listItemUnits = listCheckEntity.Where(curr => curr.EntityType == PRIVERIOEntityType.ITEM).Select(curr => curr.ChargeUnits).Distinct().ToList();

            if (listItemUnits != null && listItemUnits.Count > 0)
            {
                parallelEntityList.Add(EntityType.UnitOfMeasureSet);
            }

            var listCurrency = listCheckEntity.Select(curr => curr.ChargeCurrency).Distinct().ToList();
            retVal.Add(EntityType.Currency, listCurrency);

            // Class merges check-level and charge-level classes; a class used at both levels is
            // listed twice.
            var listClass = listCheckEntity.Select(curr => curr.EntityClass).Distinct().ToList();
            listClass.AddRange(listCheckEntity.Select(curr => curr.ChargeClass).Distinct().ToList());
            retVal.Add(EntityType.Class, listClass);

            var listInventorySites = listCheckEntity.Select(curr => curr.ChargeInventory).Distinct().ToList();
            retVal.Add(EntityType.InventorySite, listInventorySites);

            // Any non-empty input gives a count above zero, e.g. items "A", "A", null give ["A",
            // null] with count 2, so the null-conditional only matters for the test's form.
            List<string> listItems = listCheckEntity.Select(curr => curr.ChargeItem).Distinct().ToList();

            if (listItems?.Count > 0)
            {
                // ItemSites is loaded only if the highest version reported by QBSessionManager
                // supports querying it.
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites,
                    QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                {
                    parallelEntityList.Add(EntityType.ItemSites);
                }
            }

            int numOfThreads = job.JobContext.RefThreadCount;
            var options = new ParallelOptions()
            {
                MaxDegreeOfParallelism = numOfThreads,
            };

            // The same load-only loop as in the trial balance method.
            Parallel.ForEach(parallelEntityList, options, (entityType) =>
            {
                var dictionary = BufferManager.GetFineTunedReferenceBuffer();

                if (1.Equals(job.JobContext.UserSelectedSource.SourceId))
                {
                    List<PRIVERIOEntity> referencePageEntities = new ExcelImportController().GetPRIVERIOEntities(job, entityType, string.Empty); 
                    dictionary.AddRangeToDictionary(referencePageEntities);
                }
                else
                {
                    PaginateAndFetchAll(job, entityType);
                }

            });
            return retVal;
        }


        /// <summary>
        /// Statement charge version: it uses the same pattern as checks, but applies the strategy
        /// switch to items as well as customers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateChargeRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> retVal = new Dictionary<EntityType, List<string>>();

            List<StatementChargeEntity> listStatementChargeEntity = priverioEntities.Cast<StatementChargeEntity>().ToList();
            List<EntityType> parallelEntityList = new List<EntityType>();

            var listChargeEntityClass = listStatementChargeEntity.Select(curr => curr.EntityClass).Distinct().ToList();
            // The Charge key holds EntityClass names; unlike checks, no Class key is added.
            retVal.Add(EntityType.Charge, listChargeEntityClass);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.OFF
                || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                // Customer names come from EntityName, not from a separate customer column.
                var listChargeEntityCustomers = listStatementChargeEntity.Select(curr => curr.EntityName).Distinct().ToList();
                retVal.Add(EntityType.Customer, listChargeEntityCustomers);
            }
            else
            {
                parallelEntityList.Add(EntityType.Customer);
            }

            parallelEntityList.Add(EntityType.Account);

            // Mirrors the customer rule: names for OFF or EXACT_NAME, a full Item load for other
            // strategies.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.OFF
                || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var listChargeEntityItems = listStatementChargeEntity.Select(curr => curr.ChargeItem).Distinct().ToList();
                retVal.Add(EntityType.Item, listChargeEntityItems);
            }
            else
            {
                parallelEntityList.Add(EntityType.Item);
            }

            // Site names are collected here, while whether ItemSites is loaded depends on the
            // check below.
            var listInventorySites = listStatementChargeEntity.Select(curr => curr.ChargeInventorySite).Distinct().ToList();
            retVal.Add(EntityType.InventorySite, listInventorySites);

            List<string> listItems = listStatementChargeEntity.Select(curr => curr.ChargeItem).Distinct().ToList();

            if (listItems?.Count > 0)
            {
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites,
                    QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                {
                    parallelEntityList.Add(EntityType.ItemSites);
                }
            }

            var listItemUnits = listStatementChargeEntity.Where(curr => curr.EntityType == PRIVERIOEntityType.ITEM).Select(curr => curr.ChargeUnits).Distinct().ToList();

            if (listItemUnits != null && listItemUnits.Count > 0)
            {
                parallelEntityList.Add(EntityType.UnitOfMeasureSet);
            }

            int numOfThreads = job.JobContext.RefThreadCount;
            var options = new ParallelOptions()
            {
                MaxDegreeOfParallelism = numOfThreads,
            };
            // Blocks until every selected type is loaded.
            Parallel.ForEach(parallelEntityList, options, (entityType) =>
            {
                var dictionary = BufferManager.GetFineTunedReferenceBuffer();

                if (1.Equals(job.JobContext.UserSelectedSource.SourceId))
                {
                    List<PRIVERIOEntity> referencePageEntities = new ExcelImportController().GetPRIVERIOEntities(job, entityType, string.Empty);
                    dictionary.AddRangeToDictionary(referencePageEntities);
                }
                else
                {
                    PaginateAndFetchAll(job, entityType);
                }

            });
            return retVal;
        }

        /// <summary>
        /// Bill payment version: it runs no parallel loop and calls PaginateAndFetchAll directly,
        /// one type at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateBillPaymentRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> retVal = new Dictionary<EntityType, List<string>>();

            List<BillPaymentEntity> listBillPaymentEntity = priverioEntities.Cast<BillPaymentEntity>().ToList();

            // With vendor lookup OFF only names are returned; any other strategy loads all vendors
            // and adds no Vendor key.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.OFF)
            {
                var listVendorNames = listBillPaymentEntity.Select(curr => curr.VendorName).Distinct().ToList();
                retVal.Add(EntityType.Vendor, listVendorNames);
            }
            else
            {
                PaginateAndFetchAll(job, EntityType.Vendor);
            }

            // Account and VendorCredit are fetched for every bill payment import, in this order,
            // after the vendor step.
            PaginateAndFetchAll(job, EntityType.Account);
            PaginateAndFetchAll(job, EntityType.VendorCredit);

            var listCurrency = listBillPaymentEntity.Select(curr => curr.Currency).Distinct().ToList();
            retVal.Add(EntityType.Currency, listCurrency);

            var listRemittanceForBill = listBillPaymentEntity.Select(curr => curr.RemittanceForBill).Distinct().ToList();
            // The Bill key holds the distinct RemittanceForBill values, including one null if any
            // row lacks it.
            retVal.Add(EntityType.Bill, listRemittanceForBill);

            return retVal;
        }
    }
}
