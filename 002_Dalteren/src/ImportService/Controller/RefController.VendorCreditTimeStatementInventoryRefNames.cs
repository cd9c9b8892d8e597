/*
 * Builds, for each kind of imported record (vendor credits, time entries, bank statements, credit
 * card statements, inventory adjustments, inventory transfers), a dictionary from EntityType to
 * the reference names those records point to. Each method casts the incoming list to its record
 * type and sorts the referenced types onto one of two paths. On the first, distinct field values
 * are collected directly from the records. On the second, the type is queued for
 * PaginateAndFetchAll, chosen mostly by the job's lookup strategies. Queued types are fetched
 * concurrently, and each then gets an empty list in the shared dictionary under a lock.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using log4net;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// NoInlining keeps this method a separate frame that the JIT never folds into its caller;
        /// the other five methods carry the same attribute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateVCRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Each EntityType must be added here exactly once, either directly or from the
            // parallel loop, because Dictionary.Add throws ArgumentException on a repeated key.
            Dictionary<EntityType, List<string>> allRefNames = new Dictionary<EntityType, List<string>>();

            // Cast throws InvalidCastException if any element is not a VendorCreditEntity, so the
            // caller must pass a list of that one type.
            var vendorCredits = priverioEntities.Cast<VendorCreditEntity>().ToList();

            // Types queued here are not filled from the records; the parallel loop at the end
            // handles them.
            List<EntityType> parallelRefQuery = new List<EntityType>();

            // Number
            List<string> vcNumbers = vendorCredits.Select(item => item.Number).Distinct().ToList();
            // The vendor credits are looked up by their numbers; the Account key is filled by the
            // parallel query.
            allRefNames.Add(EntityType.VendorCredit, vcNumbers);

            // vendor
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.NONE)
            {
                // Distinct keeps one null entry if any credit has no vendor, so the list can hold
                // null.
                List<string> vcVendors = vendorCredits.Select(item => item.Vendor).Distinct().ToList();
                allRefNames.Add(EntityType.Vendor, vcVendors);
            }
            else
            {
                // Any vendor strategy other than NONE goes to the parallel path, including
                // EXACT_NAME, which for customers and items still uses the direct path.
                parallelRefQuery.Add(EntityType.Vendor);
            }

            // customer
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.NONE
                || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                // Customer names are gathered only under NONE or EXACT_NAME; any other strategy
                // queues Customer instead.
                List<string> vcCustomer = vendorCredits.Select(item => item.LineCustomer).Distinct().ToList();
                // The two sources are de-duplicated separately and then concatenated, so a value
                // in both appears twice: LineCustomer {"A","A","B"} and APAccount {"B"} give
                // ["A","B","B"].
                vcCustomer.AddRange(vendorCredits.Select(item => item.APAccount).Distinct().ToList());
                allRefNames.Add(EntityType.Customer, vcCustomer);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Customer);
            }

            // Account is always queued for vendor credits, whatever the settings, so no direct
            // Account entry may be added.
            parallelRefQuery.Add(EntityType.Account);

            // item
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.NONE
                || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var vcItems = vendorCredits.Select(item => item.Item).Distinct().ToList();
                allRefNames.Add(EntityType.Item, vcItems);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Item);
            }


            // Currency and, below, InventorySite are always taken from the records and never
            // queued.
            var currencyCodes = vendorCredits.Select(item => item.Currency).Distinct().ToList();
            allRefNames.Add(EntityType.Currency, currencyCodes);

            // SalesRep is queued unconditionally even though no record field feeds it.
            parallelRefQuery.Add(EntityType.SalesRep);

            //UOM
            var uomRefLineLst = vendorCredits.Where(lstLine => !string.IsNullOrWhiteSpace(lstLine.UnitOfMeasure)).Select(item => item.UnitOfMeasure).Distinct().ToList();
            // The UOM names are collected only to decide whether to queue UnitOfMeasureSet; the
            // list itself is not stored. Blank or whitespace units are filtered out first, so a
            // batch whose credits all lack a unit queues nothing.
            if (uomRefLineLst != null && uomRefLineLst.Count > 0)
                parallelRefQuery.Add(EntityType.UnitOfMeasureSet);

            var invSiteCodes = vendorCredits.Select(item => item.InventorySite).Distinct().ToList();
            allRefNames.Add(EntityType.InventorySite, invSiteCodes);

            // The count is zero only when there are no vendor credits, since null sites still
            // count: two credits with null sites give [null], count 1. ItemSites is then queued
            // only if the session's maximum qbXML version supports that query.
            if (vendorCredits.Select(item => item.InventorySite).Distinct().ToList()?.Count > 0
                && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion)))
                parallelRefQuery.Add(EntityType.ItemSites);

            // Used as MaxDegreeOfParallelism; -1 means no limit, and 0 makes the ParallelOptions
            // setter throw ArgumentOutOfRangeException.
            var refThreadCount = job.JobContext.RefThreadCount;

            // All direct Add calls above run before this loop starts, so only the loop's own adds
            // can race each other.
            Parallel.ForEach(parallelRefQuery,
                new ParallelOptions { MaxDegreeOfParallelism = refThreadCount },
                entityType =>
                {
                    // The fetch happens on the worker thread; whatever it returns is not put into
                    // the dictionary here.
                    PaginateAndFetchAll(job, entityType);
                    // Each queued type ends up mapped to a new empty list, so callers see the key
                    // but no names under it.
                    var codes = new List<string>();

                    // Dictionary is not thread-safe, so concurrent workers serialize their adds on
                    // the dictionary itself. An exception in any worker surfaces as an
                    // AggregateException from Parallel.ForEach.
                    lock (allRefNames)
                    {
                        allRefNames.Add(entityType, codes);
                    }
                });


            // Holds one key per direct type plus one per queued type, in no guaranteed order for
            // the queued ones.
            return allRefNames;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateTTRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> allRefNames = new Dictionary<EntityType, List<string>>();

            // Cast throws InvalidCastException if any element is not a TimeTrackingEntity.
            var timeEntries = priverioEntities.Cast<TimeTrackingEntity>().ToList();

            List<EntityType> parallelRefQuery = new List<EntityType>();

            List<string> ttEntities = timeEntries.Select(item => item.Entity).Distinct().ToList();
            // The employee, vendor or other name whose time it is is looked up under Entity, as
            // any name; a time entry has no number to be found by.
            allRefNames.Add(EntityType.Entity, ttEntities);

            // customer
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                // Customer names are collected directly only for NONE or EXACT_NAME; otherwise
                // Customer is queued and only gets the empty list from the loop.
                List<string> ttCustomers = timeEntries.Select(item => item.Customer).Distinct().ToList();
                allRefNames.Add(EntityType.Customer, ttCustomers);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Customer);
            }

            // With VendorLookUpStrategy NONE, time entries add no Vendor key at all, unlike vendor
            // credits, which then collect vendor names.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
                parallelRefQuery.Add(EntityType.Vendor);

            // Employee follows the same rule as Vendor: queued when the strategy is not NONE,
            // absent otherwise.
            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
                parallelRefQuery.Add(EntityType.Employee);

            // item
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.NONE
                || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                // The item reference of a time entry comes from ItemService.
                var ttItems = timeEntries.Select(item => item.ItemService).Distinct().ToList();
                allRefNames.Add(EntityType.Item, ttItems);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Item);
            }

            // Class and payroll item names are always collected directly, never queued.
            var classCodes = timeEntries.Select(item => item.Class).Distinct().ToList();
            allRefNames.Add(EntityType.Class, classCodes);

            var payrollItemCodes = timeEntries.Select(item => item.PayrollItemWage).Distinct().ToList();
            allRefNames.Add(EntityType.PayrollItemWage, payrollItemCodes);

            var refThreadCount = job.JobContext.RefThreadCount;

            // Same fan-out as for vendor credits: each queued type is fetched and then mapped to
            // an empty list under the lock.
            Parallel.ForEach(parallelRefQuery,
                new ParallelOptions { MaxDegreeOfParallelism = refThreadCount },
                entityType =>
                {
                    PaginateAndFetchAll(job, entityType);
                    var codes = new List<string>();

                    lock (allRefNames)
                    {
                        allRefNames.Add(entityType, codes);
                    }
                });


            return allRefNames;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateBankStmtRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> allRefNames = new Dictionary<EntityType, List<string>>();

            // Cast throws InvalidCastException if any element is not a BankStatementEntity.
            var bankStatements = priverioEntities.Cast<BankStatementEntity>().ToList();

            List<EntityType> parallelRefQuery = new List<EntityType>();

            // Payee
            List<string> payees = bankStatements.Select(item => item.Payee).Distinct().ToList();
            // Payees are looked up under Entity, as any name; accounts are filled by the parallel
            // query.
            allRefNames.Add(EntityType.Entity, payees);

            // customer
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                // Collected only under NONE or EXACT_NAME; the line customer list is de-duplicated
                // before the statement's Account values are appended.
                List<string> customers = bankStatements.Select(item => item.LineCustomer).Distinct().ToList();
                // Account values go into the Customer list here, while the Account key itself
                // comes only from the parallel loop.
                customers.AddRange(bankStatements.Select(item => item.Account).Distinct().ToList());
                allRefNames.Add(EntityType.Customer, customers);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Customer);
            }

            // Vendor and Employee are queued only when their strategy is not NONE; otherwise
            // neither key appears in the result.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
                parallelRefQuery.Add(EntityType.Vendor);

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
                parallelRefQuery.Add(EntityType.Employee);

            // Queued unconditionally, so Account must not also be added directly.
            parallelRefQuery.Add(EntityType.Account);

            // The class comes from the line-level LineClass field.
            var classCodes = bankStatements.Select(item => item.LineClass).Distinct().ToList();
            allRefNames.Add(EntityType.Class, classCodes);

            var currencyCodes = bankStatements.Select(item => item.Currency).Distinct().ToList();
            allRefNames.Add(EntityType.Currency, currencyCodes);

            var refThreadCount = job.JobContext.RefThreadCount;

            // Same fan-out as above, with at most RefThreadCount workers.
            Parallel.ForEach(parallelRefQuery,
                new ParallelOptions { MaxDegreeOfParallelism = refThreadCount },
                entityType =>
                {
                    PaginateAndFetchAll(job, entityType);
                    var codes = new List<string>();

                    lock (allRefNames)
                    {
                        allRefNames.Add(entityType, codes);
                    }
                });


            return allRefNames;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateCcStmtRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> allRefNames = new Dictionary<EntityType, List<string>>();

            // The credit card path mirrors the bank statement one field for field; only the cast
            // type differs, and it throws InvalidCastException on any other element type.
            var ccStatements = priverioEntities.Cast<CreditCardStatementEntity>().ToList();

            List<EntityType> parallelRefQuery = new List<EntityType>();

            // Payee
            List<string> payees = ccStatements.Select(item => item.Payee).Distinct().ToList();
            // Payees are looked up under Entity, as any name; accounts are filled by the parallel
            // query.
            allRefNames.Add(EntityType.Entity, payees);

            // customer
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customers = ccStatements.Select(item => item.LineCustomer).Distinct().ToList();
                // As for bank statements, Account values are appended after the separately
                // de-duplicated line customers, so a name in both appears twice.
                customers.AddRange(ccStatements.Select(item => item.Account).Distinct().ToList());
                allRefNames.Add(EntityType.Customer, customers);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Customer);
            }

            // Vendor and Employee are queued only for strategies other than NONE.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
                parallelRefQuery.Add(EntityType.Vendor);

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
                parallelRefQuery.Add(EntityType.Employee);

            // Account is always queued here and never added directly.
            parallelRefQuery.Add(EntityType.Account);

            var classCodes = ccStatements.Select(item => item.LineClass).Distinct().ToList();
            allRefNames.Add(EntityType.Class, classCodes);

            var currencyCodes = ccStatements.Select(item => item.Currency).Distinct().ToList();
            allRefNames.Add(EntityType.Currency, currencyCodes);

            var refThreadCount = job.JobContext.RefThreadCount;

            // Same fan-out as above.
            Parallel.ForEach(parallelRefQuery,
                new ParallelOptions { MaxDegreeOfParallelism = refThreadCount },
                entityType =>
                {
                    PaginateAndFetchAll(job, entityType);
                    var codes = new List<string>();

                    lock (allRefNames)
                    {
                        allRefNames.Add(entityType, codes);
                    }
                });


            return allRefNames;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateInvAdjRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> allRefNames = new Dictionary<EntityType, List<string>>();

            // Cast throws InvalidCastException if any element is not an InventoryAdjustmentEntity.
            var adjustments = priverioEntities.Cast<InventoryAdjustmentEntity>().ToList();

            List<EntityType> parallelRefQuery = new List<EntityType>();

            // Number
            List<string> adjustmentNumbers = adjustments.Select(item => item.Number).Distinct().ToList();
            // The adjustments are looked up by their numbers; the Account key is filled by the
            // parallel query.
            allRefNames.Add(EntityType.InventoryAdjustment, adjustmentNumbers);

            // customer
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customers = adjustments.Select(item => item.Customer).Distinct().ToList();
                allRefNames.Add(EntityType.Customer, customers);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Customer);
            }

            // Account is queued unconditionally.
            parallelRefQuery.Add(EntityType.Account);

            // item
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var items = adjustments.Select(item => item.Item).Distinct().ToList();
                allRefNames.Add(EntityType.Item, items);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Item);
            }

            var classCodes = adjustments.Select(item => item.Class).Distinct().ToList();
            allRefNames.Add(EntityType.Class, classCodes);

            // ItemSites is queued unconditionally, without the qbXML version check used for vendor
            // credits.
            parallelRefQuery.Add(EntityType.ItemSites);

            var refThreadCount = job.JobContext.RefThreadCount;

            // Same fan-out as above.
            Parallel.ForEach(parallelRefQuery,
                new ParallelOptions { MaxDegreeOfParallelism = refThreadCount },
                entityType =>
                {
                    PaginateAndFetchAll(job, entityType);
                    var codes = new List<string>();

                    lock (allRefNames)
                    {
                        allRefNames.Add(entityType, codes);
                    }
                });


            return allRefNames;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateInvTransferRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> allRefNames = new Dictionary<EntityType, List<string>>();

            // Cast throws InvalidCastException if any element is not an InventoryTransferEntity.
            var transfers = priverioEntities.Cast<InventoryTransferEntity>().ToList();

            List<EntityType> parallelRefQuery = new List<EntityType>();

            List<string> transferNumbers = transfers.Select(item => item.Number).Distinct().ToList();
            // The transfers are looked up by their numbers. Only the transfer-from site is
            // collected, and it is stored under InventorySite.
            allRefNames.Add(EntityType.TransferInventory, transferNumbers);
            allRefNames.Add(EntityType.InventorySite, transfers.Select(item => item.FromInventorySite).Distinct().ToList());

            // Queued unconditionally, with no version check.
            parallelRefQuery.Add(EntityType.ItemSites);

            // item
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var items = transfers.Select(item => item.Item).Distinct().ToList();
                allRefNames.Add(EntityType.Item, items);
            }
            else
            {
                parallelRefQuery.Add(EntityType.Item);
            }

            var refThreadCount = job.JobContext.RefThreadCount;

            // Same fan-out as above; only ItemSites and, for other item strategies, Item can be
            // queued here.
            Parallel.ForEach(parallelRefQuery,
                new ParallelOptions { MaxDegreeOfParallelism = refThreadCount },
                entityType =>
                {
                    PaginateAndFetchAll(job, entityType);
                    var codes = new List<string>();

                    lock (allRefNames)
                    {
                        allRefNames.Add(entityType, codes);
                    }
                });


            return allRefNames;
        }
    }
}
