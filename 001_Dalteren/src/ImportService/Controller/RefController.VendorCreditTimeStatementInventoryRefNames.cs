/*
 * Builds, for six kinds of imported records (vendor credits, time tracking, bank and credit card
 * statements, inventory adjustments and transfers), a map from each referenced entity type to the
 * distinct names those records use. Each lookup strategy in job.JobContext.ImportSetting decides
 * where an entity type goes: under an exact-name strategy its names are gathered into the returned
 * dictionary, otherwise the type is queued for a processor. Some types, such as Account, are
 * queued unconditionally. Each method runs every queued processor's Populate in parallel and waits
 * for all of them before returning the dictionary, so the caller sees both steps finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QBService;
using log4net;
using System.Threading.Tasks;
using System.Data;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System.Runtime.CompilerServices;
namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame. It collects vendor-credit reference
        /// names and queues Vendor, Customer and Item for processors only when their strategies are
        /// not exact-name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateVCRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var refNameDictionary = new Dictionary<EntityType, List<string>>();
            // Cast plus ToList runs eagerly, so any element that is not a VendorCreditEntity
            // throws InvalidCastException here, before any names are collected or processors run.
            var entityList = priverioEntities.Cast<VendorCreditEntity>().ToList();
            List<EntityType> entityTypeList = new List<EntityType>();

            // Distinct uses default string equality, which is case-sensitive, and a null RefName
            // survives as one null entry. For example, "VC1", "VC1", "vc1" gives two names.
            List<String> vcRefNameList = entityList.Select(e => e.RefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.VendorCredit, vcRefNameList);

            // Only EXACT_NAME counts for vendors, while customers and items also accept
            // EXACT_NAME_WITH_HIERARCHY. Any other vendor strategy leaves Vendor out of the
            // dictionary and queues it instead.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<String> vendorRefNameList = entityList.Select(e => e.VendorRefName).Distinct().ToList();
                refNameDictionary.Add(EntityType.Vendor, vendorRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Vendor);

            // The dictionary key and the queued type are mutually exclusive per entity type. This
            // keeps each Dictionary.Add key unique, since Add would throw on a repeat.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                List<String> custRefNameList = entityList.Select(e => e.CustomerRefName).Distinct().ToList();
                // Customer and project-customer names are deduplicated separately and then
                // appended. A name used in both columns, such as "Acme", therefore appears twice
                // in the combined list.
                custRefNameList.AddRange(entityList.Select(e => e.ProjectCustomerRefName).Distinct().ToList());
                refNameDictionary.Add(EntityType.Customer, custRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Customer);

            // Account is queued regardless of settings, so its processor always runs for vendor
            // credits.
            entityTypeList.Add(EntityType.Account);

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                List<String> itemRefNameList = entityList.Select(e => e.ItemRefName).Distinct().ToList();
                refNameDictionary.Add(EntityType.Item, itemRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Item);

            List<String> currencyRefNameList = entityList.Select(e => e.CurrencyRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Currency, currencyRefNameList);

            // SalesRep is also queued unconditionally, even though no vendor-credit field is read
            // for it here.
            entityTypeList.Add(EntityType.SalesRep);

            // Only records with a non-null LineRefNum are considered. The result is used solely
            // for its count, so UnitOfMeasureSet is queued when at least one such record exists;
            // the names themselves are not stored.
            List<String> uomSetRefNameList = entityList.Where(e => e.LineRefNum != null)
                        .Select(e => e.UOMSetRefName).Distinct().ToList();

            if (uomSetRefNameList != null && uomSetRefNameList.Count > 0)
            {
                entityTypeList.Add(EntityType.UnitOfMeasureSet);
            }

            // This list has one entry per distinct warehouse value, including null. It is
            // therefore non-empty whenever entityList has any record: warehouses "A", null, "A"
            // give ["A", null], a count of 2.
            List<String> warehouseRefNameList = entityList.Select(e => e.WarehouseRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.InventorySite, warehouseRefNameList);

            // In effect the ItemSites check happens for any non-empty input. An empty input skips
            // the version query entirely.
            if (warehouseRefNameList != null && warehouseRefNameList.Count > 0)
            {
                // ItemSites is queued only when QbXmlSupport.IsQuerySupported accepts the version
                // string that GetMaxVersion derives from QBSessionManager.MaxVersion.
                String maxVersion = QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion);
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites, maxVersion))
                {
                    entityTypeList.Add(EntityType.ItemSites);
                }
            }

            // MaxDegreeOfParallelism must be -1, meaning no limit, or positive. A RefThreadCount
            // of 0 or below -1 makes ParallelOptions throw ArgumentOutOfRangeException before any
            // processor runs.
            int threadCount = job.JobContext.RefThreadCount;
            // Parallel.ForEach blocks until every queued type is processed. An exception from any
            // Populate call surfaces as an AggregateException, and the dictionary is then not
            // returned.
            Parallel.ForEach(entityTypeList, new ParallelOptions { MaxDegreeOfParallelism = threadCount },
                entityType =>
                    {
                        // A fresh processor is created per entity type on its worker thread.
                        // Processors share only the job object passed to the factory.
                        IRefNameProcessor refNameProcessor = RefNameProcessorFactory.GetRefNameProcessor(job, entityType);
                        refNameProcessor.Populate();
                    });

            // The dictionary holds only exact-name types plus those always collected here. Queued
            // types appear only through their processors' side effects.
            return refNameDictionary;
        }

        /// <summary>
        /// Same pattern for time-tracking records. Employee names are always collected under
        /// EntityType.Entity, and Customer and Item follow their exact-name strategies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateTTRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var refNameDictionary = new Dictionary<EntityType, List<string>>();
            // A non-TimeTrackingEntity element throws here, before anything else runs.
            var entityList = priverioEntities.Cast<TimeTrackingEntity>().ToList();
            List<EntityType> entityTypeList = new List<EntityType>();

            List<String> ttRefNameList = entityList.Select(e => e.RefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.TimeTracking, ttRefNameList);

            // EmployeeRefName is stored under Entity regardless of EmployeeLookUpStrategy or
            // VendorLookUpStrategy, so the same name list covers whatever entity kind the name
            // refers to.
            List<String> entityRefNameList = entityList.Select(e => e.EmployeeRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Entity, entityRefNameList);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                List<String> custRefNameList = entityList.Select(e => e.CustomerRefName).Distinct().ToList();
                refNameDictionary.Add(EntityType.Customer, custRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Customer);

            // Vendor and Employee are queued only for non-exact strategies. Under EXACT_NAME
            // neither gets its own dictionary key; their names are reachable only through the
            // Entity list above.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                entityTypeList.Add(EntityType.Vendor);
            }

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                entityTypeList.Add(EntityType.Employee);
            }

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                List<String> itemRefNameList = entityList.Select(e => e.ItemRefName).Distinct().ToList();
                refNameDictionary.Add(EntityType.Item, itemRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Item);

            // Class and wage names are always collected, with no strategy check and no queued
            // processor.
            List<String> classRefNameList = entityList.Select(e => e.ClassRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Class, classRefNameList);

            List<String> wageRefNameList = entityList.Select(e => e.WageRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.PayrollItemWage, wageRefNameList);

            // Same thread-count rules and blocking behaviour as the vendor-credit method.
            int threadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(entityTypeList, new ParallelOptions { MaxDegreeOfParallelism = threadCount },
                entityType =>
                    {
                        IRefNameProcessor refNameProcessor = RefNameProcessorFactory.GetRefNameProcessor(job, entityType);
                        refNameProcessor.Populate();
                    });
            return refNameDictionary;
        }

        /// <summary>
        /// Bank-statement variant. The record's RefName goes under Entity rather than a
        /// statement-specific key, and Class and Currency names are always collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateBankStmtRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var refNameDictionary = new Dictionary<EntityType, List<string>>();
            // Cast fails fast for any element that is not a BankStatementEntity.
            var entityList = priverioEntities.Cast<BankStatementEntity>().ToList();
            List<EntityType> entityTypeList = new List<EntityType>();

            List<String> entityRefNameList = entityList.Select(e => e.RefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Entity, entityRefNameList);

            // Customer and project-customer names are combined as in the vendor-credit method, so
            // a name used in both columns appears twice.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                List<String> custRefNameList = entityList.Select(e => e.CustomerRefName).Distinct().ToList();
                custRefNameList.AddRange(entityList.Select(e => e.ProjectCustomerRefName).Distinct().ToList());
                refNameDictionary.Add(EntityType.Customer, custRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Customer);

            // Vendor and Employee are queued only for non-exact strategies. Under EXACT_NAME,
            // names for either type are covered only by the Entity list built from RefName.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                entityTypeList.Add(EntityType.Vendor);
            }

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                entityTypeList.Add(EntityType.Employee);
            }

            entityTypeList.Add(EntityType.Account);
            entityTypeList.Add(EntityType.Account);
            

            List<String> classRefNameList = entityList.Select(e => e.ClassRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Class, classRefNameList);

            List<String> currencyRefNameList = entityList.Select(e => e.CurrencyRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Currency, currencyRefNameList);

            int threadCount = job.JobContext.RefThreadCount;
            // Every type in entityTypeList, including repeated entries, gets its own processor and
            // Populate call.
            Parallel.ForEach(entityTypeList, new ParallelOptions { MaxDegreeOfParallelism = threadCount },
                entityType =>
                    {
                        IRefNameProcessor refNameProcessor = RefNameProcessorFactory.GetRefNameProcessor(job, entityType);
                        refNameProcessor.Populate();
                    });
            return refNameDictionary;
        }

        /// <summary>
        /// Credit-card-statement variant, structurally identical to the bank-statement method
        /// except for the cast type. RefName goes under Entity, and the Class and Currency names
        /// are always collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateCcStmtRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var refNameDictionary = new Dictionary<EntityType, List<string>>();
            var entityList = priverioEntities.Cast<CreditCardStatementEntity>().ToList();
            List<EntityType> entityTypeList = new List<EntityType>();

            List<String> entityRefNameList = entityList.Select(e => e.RefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Entity, entityRefNameList);

            // Both exact-name customer strategies store customer plus project-customer names; any
            // other strategy queues Customer instead.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                List<String> custRefNameList = entityList.Select(e => e.CustomerRefName).Distinct().ToList();
                custRefNameList.AddRange(entityList.Select(e => e.ProjectCustomerRefName).Distinct().ToList());
                refNameDictionary.Add(EntityType.Customer, custRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Customer);

            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                entityTypeList.Add(EntityType.Vendor);
            }

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                entityTypeList.Add(EntityType.Employee);
            }

            // Account is queued once here, unconditionally.
            entityTypeList.Add(EntityType.Account);


            List<String> classRefNameList = entityList.Select(e => e.ClassRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Class, classRefNameList);

            List<String> currencyRefNameList = entityList.Select(e => e.CurrencyRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Currency, currencyRefNameList);

            int threadCount = job.JobContext.RefThreadCount;
            // Waits for all processors; failures arrive wrapped in an AggregateException.
            Parallel.ForEach(entityTypeList, new ParallelOptions { MaxDegreeOfParallelism = threadCount },
                entityType =>
                {
                    IRefNameProcessor refNameProcessor = RefNameProcessorFactory.GetRefNameProcessor(job, entityType);
                    refNameProcessor.Populate();
                });
            return refNameDictionary;
        }

        /// <summary>
        /// Inventory-adjustment variant. Adjustment names are collected under InventoryAdjustment,
        /// and Customer and Item follow their strategies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateInvAdjRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var refNameDictionary = new Dictionary<EntityType, List<string>>();
            var entityList = priverioEntities.Cast<InventoryAdjustmentEntity>().ToList();
            List<EntityType> entityTypeList = new List<EntityType>();

            List<String> adjustmentRefNameList = entityList.Select(e => e.RefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.InventoryAdjustment, adjustmentRefNameList);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                // Unlike the statement methods, only CustomerRefName is collected;
                // project-customer names are not read for adjustments.
                List<String> custRefNameList = entityList.Select(e => e.CustomerRefName).Distinct().ToList();
                refNameDictionary.Add(EntityType.Customer, custRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Customer);

            // Account is always queued for adjustments.
            entityTypeList.Add(EntityType.Account);

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                List<String> itemRefNameList = entityList.Select(e => e.ItemRefName).Distinct().ToList();
                refNameDictionary.Add(EntityType.Item, itemRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Item);

            List<String> classRefNameList = entityList.Select(e => e.ClassRefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.Class, classRefNameList);

            // Here ItemSites is queued unconditionally, with no version check and no dependence on
            // input size. An empty input list still runs the ItemSites and Account processors.
            entityTypeList.Add(EntityType.ItemSites);

            int threadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(entityTypeList, new ParallelOptions { MaxDegreeOfParallelism = threadCount },
                entityType =>
                    {
                        IRefNameProcessor refNameProcessor = RefNameProcessorFactory.GetRefNameProcessor(job, entityType);
                        refNameProcessor.Populate();
                    });

            return refNameDictionary;
        }


        /// <summary>
        /// Inventory-transfer variant, the narrowest one. Only transfer names and, under an
        /// exact-name item strategy, item names reach the dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateInvTransferRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var refNameDictionary = new Dictionary<EntityType, List<string>>();
            var entityList = priverioEntities.Cast<InventoryTransferEntity>().ToList();
            List<EntityType> entityTypeList = new List<EntityType>();

            List<String> transferRefNameList = entityList.Select(e => e.RefName).Distinct().ToList();
            refNameDictionary.Add(EntityType.TransferInventory, transferRefNameList);

            // ItemSites is queued first and always, so at least one processor runs even for an
            // empty input list.
            entityTypeList.Add(EntityType.ItemSites);

            // EXACT_NAME and EXACT_NAME_WITH_HIERARCHY both collect item names. Any other strategy
            // queues Item alongside ItemSites, giving two parallel processors.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME ||
                job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME_WITH_HIERARCHY)
            {
                List<String> itemRefNameList = entityList.Select(e => e.ItemRefName).Distinct().ToList();
                refNameDictionary.Add(EntityType.Item, itemRefNameList);
            }
            else
                entityTypeList.Add(EntityType.Item);

            int threadCount = job.JobContext.RefThreadCount;
            // Same blocking, thread-count and exception rules as the other methods.
            Parallel.ForEach(entityTypeList, new ParallelOptions { MaxDegreeOfParallelism = threadCount },
                entityType =>
                {
                    IRefNameProcessor refNameProcessor = RefNameProcessorFactory.GetRefNameProcessor(job, entityType);
                    refNameProcessor.Populate();
                });

            return refNameDictionary;
        }

    }
}
