/*
 * Builds, for five kinds of imported transactions (journal entries, trial balances, checks,
 * statement charges and bill payments), a map from reference entity type to the distinct names the
 * imported rows use, and also runs full paged fetches of reference types. The import settings'
 * lookup strategies decide whether a type's names go into the returned map or the type goes into
 * the fetch list. Each method casts the generic entity list to one concrete type, so a caller must
 * pass entities of only that type or the cast throws InvalidCastException. Only the name map is
 * returned; nothing from PaginateAndFetchAll is used here.
 */
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// Journal entries: Account is always fetched, and Customer, Vendor and Employee are
        /// fetched when their strategy is not NONE. Currency, Class and Entity names are collected
        /// from the rows. Each key is added once, since Dictionary.Add throws on a repeated key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateJERefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> entityDic = new Dictionary<EntityType, List<string>>();
            // ToList materialises the cast once, so the later Select calls don't re-run it; one
            // row of another type throws here, before anything is fetched.
            List<JournalEntryEntity> entityList = priverioEntities.Cast<JournalEntryEntity>().ToList();
            List<EntityType> entityTypesToFetch = new List<EntityType>();

            #region currency ref
            // Distinct uses ordinal, case-sensitive string equality, so "USD" and "usd" both stay,
            // and rows with no currency add one null entry. The same list is built again for the
            // Currency key below.
            List<string> currencyRefNames = entityList.Select(p => p.Currency).Distinct().ToList();
            entityDic.Add(EntityType.JournalEntry, currencyRefNames);
            #endregion

            #region other ref
            entityTypesToFetch.Add(EntityType.Account);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.NONE)
                entityTypesToFetch.Add(EntityType.Customer);

            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
                entityTypesToFetch.Add(EntityType.Vendor);

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
                entityTypesToFetch.Add(EntityType.Employee);

            List<string> currencyRef = entityList.Select(p => p.Currency).Distinct().ToList();
            entityDic.Add(EntityType.Currency, currencyRef);

            List<string> ClassRef = entityList.Select(p => p.Class).Distinct().ToList();
            entityDic.Add(EntityType.Class, ClassRef);

            List<string> EntityRef = entityList.Select(p => p.Entity).Distinct().ToList();
            entityDic.Add(EntityType.Entity, EntityRef);
            #endregion


            // fetch query
            int refThreadCount = job.JobContext.RefThreadCount;
            // Runs at most RefThreadCount fetches at once and returns only after every one has
            // finished. A count of -1 means no limit, while 0 makes the ParallelOptions setter
            // throw ArgumentOutOfRangeException. A failing fetch surfaces as an AggregateException
            // once the loop ends.
            Parallel.ForEach(entityTypesToFetch,
               new ParallelOptions
               {
                   MaxDegreeOfParallelism = refThreadCount
               },
               entityType =>
               {
                   // Every fetch in this file passes the field string "FullName"; the bill payment
                   // method also passes an empty fourth argument.
                   PaginateAndFetchAll(job, entityType, "FullName");
               }

            );

            return entityDic;
        }
        /// <summary>
        /// Trial balances: the rows contribute only account names. Every other reference is
        /// fetched, with the same strategy rules as journal entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateTBRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> entityDic = new Dictionary<EntityType, List<string>>();
            List<TrialBalanceEntity> entityList = priverioEntities.Cast<TrialBalanceEntity>().ToList();
            List<EntityType> entityTypesToFetch = new List<EntityType>();

            #region currency ref
            // Despite the region label, these are account names, stored under the JournalEntry
            // key.
            List<string> accountNames = entityList.Select(p => p.AccountName).Distinct().ToList();
            entityDic.Add(EntityType.JournalEntry, accountNames);
            #endregion

            #region other ref
            entityTypesToFetch.Add(EntityType.Account);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.NONE)
                entityTypesToFetch.Add(EntityType.Customer);

            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
                entityTypesToFetch.Add(EntityType.Vendor);

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
                entityTypesToFetch.Add(EntityType.Employee);

            #endregion


            // fetch query
            int refThreadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(entityTypesToFetch,
               new ParallelOptions
               {
                   MaxDegreeOfParallelism = refThreadCount
               },
               entityType =>
               {
                   PaginateAndFetchAll(job, entityType, "FullName");
               }

            );

            return entityDic;
        }

        /// <summary>
        /// Checks: names come from payee, line and footer fields. Account and SalesRep are always
        /// fetched, and UnitOfMeasureSet and ItemSites only when the rows need them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateCheckRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> entityDic = new Dictionary<EntityType, List<string>>();
            List<CheckEntity> entityList = priverioEntities.Cast<CheckEntity>().ToList();
            List<EntityType> entityTypesToFetch = new List<EntityType>();

            #region currency ref
            // Check numbers are stored under the Check key; the line and footer classes go under
            // Class.
            List<string> checkNumbers = entityList.Select(p => p.Number).Distinct().ToList();
            entityDic.Add(EntityType.Check, checkNumbers);
            #endregion

            #region other ref
            // Customers are fetched only for strategies other than NONE and EXACT_NAME; in those
            // two cases names are matched from the rows instead.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.NONE
                && job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.EXACT_NAME)
                entityTypesToFetch.Add(EntityType.Customer);
            else
            {
                List<string> customerNames = entityList.Select(p => p.Payee).Distinct().ToList();
                // Each list is deduplicated separately before they are joined, so a name in both
                // stays twice. For example, payee "A" with line customers "A" and "B" gives ["A",
                // "A", "B"].
                customerNames.AddRange(entityList.Select(p => p.LineCustomer).Distinct().ToList());
                entityDic.Add(EntityType.Customer, customerNames);
            }
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
                entityTypesToFetch.Add(EntityType.Vendor);

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
                entityTypesToFetch.Add(EntityType.Employee);

            List<string> itemRefs = entityList.Select(p => p.Item).Distinct().ToList();
            entityDic.Add(EntityType.Item, itemRefs);

            // Payee names also go under Entity, whatever the customer strategy chose.
            List<string> EntityRef = entityList.Select(p => p.Payee).Distinct().ToList();
            entityDic.Add(EntityType.Entity, EntityRef);

            entityTypesToFetch.Add(EntityType.Account);
            entityTypesToFetch.Add(EntityType.SalesRep);

            // Counts rows with a non-null, non-empty item string. One such row is enough to fetch
            // unit-of-measure sets; rows with no item don't trigger it.
            List<string> unitRefList = entityList.Where(p => p.Item != null && p.Item.Any()).Select(p => p.Item).Distinct().ToList();
            if (unitRefList != null && unitRefList.Count > 0)
                entityTypesToFetch.Add(EntityType.UnitOfMeasureSet);

            List<string> currencyRef = entityList.Select(p => p.Currency).Distinct().ToList();
            entityDic.Add(EntityType.Currency, currencyRef);

            List<string> classRef = entityList.Select(p => p.LineClass).Distinct().ToList();
            // Line and expense classes are joined after separate Distinct calls, so a class used
            // in both places appears twice.
            classRef.AddRange(entityList.Select(p => p.ExpClass).Distinct().ToList());
            entityDic.Add(EntityType.Class, classRef);
            List<string> inventorysite = entityList.Select(p => p.InventorySite).Distinct().ToList();
            entityDic.Add(EntityType.InventorySite, inventorysite);

            // Every row adds one site value, null included, so this list has a count above zero
            // for any non-empty input. For example, two rows with no site give [null], count 1.
            // ItemSites is then fetched only if the session's highest supported qbXML version
            // allows that query.
            if (entityList.Select(p => p.InventorySite).Distinct().ToList()?.Count > 0
                && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion)))
                entityTypesToFetch.Add(EntityType.ItemSites);

            #endregion


            // fetch query
            int refThreadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(entityTypesToFetch,
               new ParallelOptions
               {
                   MaxDegreeOfParallelism = refThreadCount
               },
               entityType =>
               {
                   PaginateAndFetchAll(job, entityType, "FullName");
               }

            );
            return entityDic;
        }

        /// <summary>
        /// Statement charges: charge numbers go under Charge. Customer and Item each follow the
        /// rule "fetch unless NONE or EXACT_NAME, otherwise collect names". Account is always
        /// fetched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateChargeRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> entityDic = new Dictionary<EntityType, List<string>>();
            List<StatementChargeEntity> entityList = priverioEntities.Cast<StatementChargeEntity>().ToList();
            List<EntityType> entityTypesToFetch = new List<EntityType>();

            #region currency ref
            List<string> chargeNumbers = entityList.Select(p => p.Number).Distinct().ToList();
            entityDic.Add(EntityType.Charge, chargeNumbers);
            #endregion

            #region other ref
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.NONE
                && job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.EXACT_NAME)
                entityTypesToFetch.Add(EntityType.Customer);
            else
            {
                // Reached for NONE as well as EXACT_NAME, so rows supply the names whenever
                // customers are not fetched.
                List<string> customerNames = entityList.Select(p => p.Customer).Distinct().ToList();
                entityDic.Add(EntityType.Customer, customerNames);
            }
            entityTypesToFetch.Add(EntityType.Account);

            // Same split as customers: for NONE or EXACT_NAME, item names from the rows go under
            // Item instead of being fetched.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy != LookUpStrategy.NONE
               && job.JobContext.ImportSetting.ItemLookUpStrategy != LookUpStrategy.EXACT_NAME)
                entityTypesToFetch.Add(EntityType.Item);
            else
            {
                List<string> itemRefNames = entityList.Select(p => p.Item).Distinct().ToList();
                entityDic.Add(EntityType.Item, itemRefNames);
            }

            List<string> inventorysite = entityList.Select(p => p.InventorySite).Distinct().ToList();
            entityDic.Add(EntityType.InventorySite, inventorysite);

            // As with checks, any non-empty input gives a non-zero count here, so the qbXML
            // version check alone decides whether ItemSites is fetched.
            if (entityList.Select(p => p.InventorySite).Distinct().ToList()?.Count > 0
                && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion)))
                entityTypesToFetch.Add(EntityType.ItemSites);

            // Uses the same item names as above to decide whether unit-of-measure sets are needed,
            // whichever item strategy applies.
            List<string> unitRefList = entityList.Where(p => p.Item != null && p.Item.Any()).Select(p => p.Item).Distinct().ToList();
            if (unitRefList != null && unitRefList.Count > 0)
                entityTypesToFetch.Add(EntityType.UnitOfMeasureSet);
            #endregion


            // fetch query
            int refThreadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(entityTypesToFetch,
               new ParallelOptions
               {
                   MaxDegreeOfParallelism = refThreadCount
               },
               entityType =>
               {
                   PaginateAndFetchAll(job, entityType, "FullName");
               }

            );
            return entityDic;
        }

        /// <summary>
        /// Bill payments run their fetches one after another on the calling thread, not through
        /// Parallel.ForEach, and they finish before any name list is built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateBillPaymentRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> entityDic = new Dictionary<EntityType, List<string>>();
            List<BillPaymentEntity> entityList = priverioEntities.Cast<BillPaymentEntity>().ToList();

            // The vendor rule here runs the other way from the other methods: vendors are fetched
            // for every strategy except NONE, and NONE makes payee names go under the Vendor key.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.NONE)
            {
                List<string> payeeNames = entityList.Select(p => p.Payee).Distinct().ToList();
                entityDic.Add(EntityType.Vendor, payeeNames);
            }
            else
                PaginateAndFetchAll(job, EntityType.Vendor, "FullName", "");

            // Account and VendorCredit are always fetched, whatever the settings say.
            PaginateAndFetchAll(job, EntityType.Account, "FullName", "");
            PaginateAndFetchAll(job, EntityType.VendorCredit, "FullName", "");

            #region currency ref
            List<string> currencyRef = entityList.Select(p => p.Currency).Distinct().ToList();
            entityDic.Add(EntityType.Currency, currencyRef);

            // Bill numbers, not payee names, fill the Bill key. A row with no bill number adds one
            // null entry.
            List<string> entityRef = entityList.Select(p => p.BillNumber).Distinct().ToList();
            entityDic.Add(EntityType.Bill, entityRef);
            #endregion

            return entityDic;
        }
    }
}
