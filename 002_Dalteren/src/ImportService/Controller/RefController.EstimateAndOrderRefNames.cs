/*
 * Collects, for estimates, purchase orders and sales orders, the reference names an import has to
 * resolve in QuickBooks, and loads in full the reference lists that are not checked name by name.
 * Each method casts the job's entities to its transaction type and gathers distinct field values
 * into a map keyed by reference type. It also builds a second list of types to load whole. Which
 * list a type lands in depends on the job's lookup strategies, ApplyCustomerPriceLevel, whether
 * any line names a unit of measure, and whether the session's qbXML version supports site queries.
 * The full loads run in parallel through PaginateAndFetchAll and finish before the map is
 * returned.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using QBFC13Lib;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using NLog;
using ImportService;
using QBService;
using ImportService.Helper;

namespace ImportService.Controller
{
    public partial class RefController
    {
        #region CacheRefNames


        /// <summary>
        /// Returns a map from reference type to the distinct names the estimates use, after loading
        /// every queued reference type in full. With an empty estimate list every name list is
        /// empty, but the loads that are always queued, such as SalesRep and Template, still run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Populate ref names to check missing , create
        /// </summary>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        static Dictionary<EntityType, List<string>> PopulateEstimateRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Each reference type is added to this map at most once, since Dictionary.Add throws
            // ArgumentException if a key is added twice.
            Dictionary<EntityType, List<string>> refsToCheck = new Dictionary<EntityType, List<string>>();
            // Cast throws InvalidCastException if any entity is not an EstimateEntity, and ToList
            // makes that happen here rather than later in a query.
            List<EstimateEntity> estimates = priverioEntities.Cast<EstimateEntity>().ToList();

            // Types added here are loaded whole by PaginateAndFetchAll at the end of the method
            // instead of being checked name by name.
            List<EntityType> refTypesToFetch = new List<EntityType>();

            #region customer


            // Distinct uses the default case-sensitive string comparison and keeps a single null
            // if any number is null; numbers "1001", "1002", "1001" give ["1001", "1002"].
            List<string> estimateNumbers = estimates.Select(s => s.Number).Distinct().ToList();
            // The transaction's own type is the key here, and it carries the estimates' numbers.
            refsToCheck.Add(EntityType.Estimate, estimateNumbers);
            // Customers are checked by the names in the file only under FULL_NAME or EXACT_NAME;
            // any other strategy queues the whole customer list for loading instead.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME ||
                        job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customer = estimates.Select(s => s.Customer).Distinct().ToList();
                refsToCheck.Add(EntityType.Customer, customer);


            }
            else
                refTypesToFetch.Add(EntityType.Customer);
            #endregion


            #region class
            var headclass = estimates.Select(s => s.Class).Distinct().ToList();
            var lineclass = estimates.Select(s => s.Class).Distinct().ToList();
            refsToCheck.Add(EntityType.Class, BuilderUtils.AppendList(headclass, lineclass));

            #endregion

            #region customer message
            List<string> customMessageList = estimates.Select(s => s.CustomerMsg).Distinct().ToList();
            refsToCheck.Add(EntityType.CustomerMsg, customMessageList);
            #endregion

            #region item
            // Items follow the same rule as customers: name checks under FULL_NAME or EXACT_NAME,
            // otherwise a full load.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULL_NAME ||
                        job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> item = estimates.Select(s => s.Item).Distinct().ToList();
                refsToCheck.Add(EntityType.Item, item);
            }
            else
                refTypesToFetch.Add(EntityType.Item);
            #endregion

            // Price levels are loaded only when customer price levels are to be applied, and no
            // names are collected for them.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
                refTypesToFetch.Add(EntityType.PriceLevel);

            #region sales tax item
            List<string> salesTaxItemName = estimates.Select(s => s.ItemSalesTax).Distinct().ToList();
            refsToCheck.Add(EntityType.ItemSalesTax, salesTaxItemName);

            #endregion

            #region Sales Rep/employee
            // Sales reps are always loaded whole, whatever the input or settings.
            refTypesToFetch.Add(EntityType.SalesRep);
            #endregion

            #region sales tax code
            // Tax codes are checked by name only under FULL_NAME; unlike customers and items,
            // EXACT_NAME falls into the full-load branch.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.FULL_NAME)
            {
                List<string> salesTaxCode = estimates.Select(s => s.SalesTaxCode).Distinct().ToList();
                refsToCheck.Add(EntityType.SalesTaxCode, salesTaxCode);
            }
            else
                refTypesToFetch.Add(EntityType.SalesTaxCode);
            #endregion

            #region template
            // Templates are always loaded whole.
            refTypesToFetch.Add(EntityType.Template);
            #endregion

            #region Unit of Measure Setting
            // Null and empty units are dropped first, so unit-of-measure sets are queued only when
            // at least one estimate names a unit; units null, "" and "Each" give ["Each"] and one
            // queued load.
            List<string> purchaseUnitName = estimates.Where(r => !string.IsNullOrEmpty(r.UnitOfMeasure)).Select(s => s.UnitOfMeasure).Distinct().ToList();
            if (purchaseUnitName != null && purchaseUnitName.Count > 0)

                refTypesToFetch.Add(EntityType.UnitOfMeasureSet);

            #endregion

            #region terms
            // Terms are always collected by name whatever the settings, and a missing value stays
            // in the list as one null entry.
            List<string> terms = estimates.Select(s => s.Terms).Distinct().ToList();
            refsToCheck.Add(EntityType.Terms, terms);
            #endregion

            #region multicurrency
            List<string> currencyName = estimates.Select(s => s.Currency).Distinct().ToList();
            refsToCheck.Add(EntityType.Currency, currencyName);

            #endregion

            #region

            // Site names are stored unfiltered. The ItemSites load is queued only when the list
            // has an entry and the highest qbXML version for the session supports querying
            // ItemSites.
            var siteName = estimates.Select(s => s.InventorySite).Distinct().ToList();
            refsToCheck.Add(EntityType.InventorySite, siteName);
            if (siteName?.Count > 0 && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                refTypesToFetch.Add(EntityType.ItemSites);


            #endregion

            // ParallelOptions throws ArgumentOutOfRangeException if RefThreadCount is 0 or below
            // -1, and -1 leaves parallelism unbounded.
            var refThreadCount = job.JobContext.RefThreadCount;
            // ForEach blocks until every queued type has loaded, calling PaginateAndFetchAll from
            // several threads at once. Failures come back together as an AggregateException thrown
            // here, so no map is returned if any load fails.
            Parallel.ForEach(refTypesToFetch, new ParallelOptions { MaxDegreeOfParallelism = refThreadCount }, (entity) =>
            {
                PaginateAndFetchAll(job, entity);
            });
            return refsToCheck;
        }

        /// <summary>
        /// Splits references for purchase orders the same way. Vendors follow VendorLookUpStrategy
        /// and are checked by name only under FULL_NAME, and accounts and templates are always
        /// loaded whole. No price levels, sales reps, tax codes, sales tax items or customer
        /// messages are handled here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Populate ref names to check missing , create
        /// </summary>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        static Dictionary<EntityType, List<string>> PopulatePORefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> refsToCheck = new Dictionary<EntityType, List<string>>();
            // Throws InvalidCastException if any entity is not a PurchaseOrderEntity.
            List<PurchaseOrderEntity> purchaseOrders = priverioEntities.Cast<PurchaseOrderEntity>().ToList();

            List<EntityType> refTypesToFetch = new List<EntityType>();

            #region customer

            List<string> poNumbers = purchaseOrders.Select(s => s.Number).Distinct().ToList();
            // Purchase-order numbers are stored under the PurchaseOrder key.
            refsToCheck.Add(EntityType.PurchaseOrder, poNumbers);
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULL_NAME)
            {
                List<string> vendor = purchaseOrders.Select(s => s.Vendor).Distinct().ToList();
                refsToCheck.Add(EntityType.Vendor, vendor);
            }
            else
                refTypesToFetch.Add(EntityType.Vendor);


            // Customers come from both the line customer and the ship-to entity. Each list is made
            // distinct on its own and then joined, so a name in both appears twice: line {"A","B"}
            // and ship-to {"B","C"} give ["A","B","B","C"].
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME ||
                        job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customer = purchaseOrders.Select(s => s.LineCustomer).Distinct().ToList();
                customer.AddRange(purchaseOrders.Select(s => s.ShipToEntity).Distinct().ToList());
                refsToCheck.Add(EntityType.Customer, customer);
            }
            else
                refTypesToFetch.Add(EntityType.Customer);
            #endregion

            #region account
            // Accounts are always loaded whole.
            refTypesToFetch.Add(EntityType.Account);
            #endregion

            #region item
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULL_NAME ||
                        job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> item = purchaseOrders.Select(s => s.Item).Distinct().ToList();
                refsToCheck.Add(EntityType.Item, item);
            }
            else
                refTypesToFetch.Add(EntityType.Item);
            #endregion

            #region multicurrency
            List<string> currencyName = purchaseOrders.Select(s => s.Currency).Distinct().ToList();
            refsToCheck.Add(EntityType.Currency, currencyName);
            #endregion

            #region terms
            List<string> terms = purchaseOrders.Select(s => s.Terms).Distinct().ToList();
            refsToCheck.Add(EntityType.Terms, terms);
            #endregion

            #region template
            refTypesToFetch.Add(EntityType.Template);
            #endregion

            #region Unit of Measure Setting
            // As for estimates, unit-of-measure sets are queued only when some purchase order
            // names a non-empty unit.
            List<string> purchaseUnitName = purchaseOrders.Where(r => !string.IsNullOrEmpty(r.UnitOfMeasure)).Select(s => s.UnitOfMeasure).Distinct().ToList();
            if (purchaseUnitName != null && purchaseUnitName.Count > 0)

                refTypesToFetch.Add(EntityType.UnitOfMeasureSet);

            #endregion

            #region class
            List<string> headclass = purchaseOrders.Select(s => s.LineClass).Distinct().ToList();
            List<string> lineclass = purchaseOrders.Select(s => s.LineClass).Distinct().ToList();
            // AddRange appends in place, so the Class entry holds both lists end to end with
            // repeats kept.
            headclass.AddRange(lineclass);
            refsToCheck.Add(EntityType.Class, headclass);
            #endregion

            #region ShipMethod
            // Ship methods are always collected by name.
            List<string> shipMethod = purchaseOrders.Select(s => s.ShipMethod).Distinct().ToList();
            refsToCheck.Add(EntityType.ShipMethod, shipMethod);
            #endregion

            #region

            // Site names are not stored in the map here; they only decide, together with the qbXML
            // version check, whether ItemSites is loaded.
            var siteName = purchaseOrders.Select(s => s.InventorySite).Distinct().ToList();
            if (siteName?.Count > 0 && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                refTypesToFetch.Add(EntityType.ItemSites);


            #endregion

            // Same thread-count limit and blocking parallel load as in the estimate method.
            var refThreadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(refTypesToFetch, new ParallelOptions { MaxDegreeOfParallelism = refThreadCount }, (entity) =>
            {
                PaginateAndFetchAll(job, entity);
            });
            return refsToCheck;
        }

        /// <summary>
        /// Mirrors the estimate method for sales orders, with the same lookup-strategy rules,
        /// unconditional loads, unit-of-measure test and site check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Populate ref names to check missing , create
        /// </summary>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        static Dictionary<EntityType, List<string>> PopulateSORefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> refsToCheck = new Dictionary<EntityType, List<string>>();
            // Throws InvalidCastException if any entity is not a SalesOrderEntity.
            List<SalesOrderEntity> salesOrders = priverioEntities.Cast<SalesOrderEntity>().ToList();

            List<EntityType> refTypesToFetch = new List<EntityType>();

            #region customer


            List<string> customerList = salesOrders.Select(s => s.Customer).Distinct().ToList();
            // Under the SalesOrder key this method stores the distinct customer names of the
            // orders.
            refsToCheck.Add(EntityType.SalesOrder, customerList);
            // Customers are checked by name under FULL_NAME or EXACT_NAME; any other strategy
            // queues the full customer list.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME ||
                        job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customer = salesOrders.Select(s => s.Customer).Distinct().ToList();
                refsToCheck.Add(EntityType.Customer, customer);
            }
            else
                refTypesToFetch.Add(EntityType.Customer);
            #endregion


            #region class
            var headclass = salesOrders.Select(s => s.Class).Distinct().ToList();
            var lineclass = salesOrders.Select(s => s.Class).Distinct().ToList();
            refsToCheck.Add(EntityType.Class, BuilderUtils.AppendList(headclass, lineclass));

            #endregion

            #region customer message
            List<string> customMessageList = salesOrders.Select(s => s.CustomerMsg).Distinct().ToList();
            refsToCheck.Add(EntityType.CustomerMsg, customMessageList);
            #endregion

            #region item
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULL_NAME ||
                        job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> item = salesOrders.Select(s => s.Item).Distinct().ToList();
                refsToCheck.Add(EntityType.Item, item);
            }
            else
                refTypesToFetch.Add(EntityType.Item);
            #endregion

            // Price levels are queued only when customer price levels are to be applied.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
                refTypesToFetch.Add(EntityType.PriceLevel);

            #region sales tax item
            List<string> salesTaxItemName = salesOrders.Select(s => s.ItemSalesTax).Distinct().ToList();
            refsToCheck.Add(EntityType.ItemSalesTax, salesTaxItemName);

            #endregion

            #region Sales Rep/employee
            refTypesToFetch.Add(EntityType.SalesRep);
            #endregion

            #region sales tax code
            // As for estimates, only FULL_NAME checks tax codes by name.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.FULL_NAME)
            {
                List<string> salesTaxCode = salesOrders.Select(s => s.SalesTaxCode).Distinct().ToList();
                refsToCheck.Add(EntityType.SalesTaxCode, salesTaxCode);
            }
            else
                refTypesToFetch.Add(EntityType.SalesTaxCode);
            #endregion

            #region template
            refTypesToFetch.Add(EntityType.Template);
            #endregion

            #region Unit of Measure Setting
            // Unit-of-measure sets are queued only when some order names a non-empty unit.
            List<string> purchaseUnitName = salesOrders.Where(r => !string.IsNullOrEmpty(r.UnitOfMeasure)).Select(s => s.UnitOfMeasure).Distinct().ToList();
            if (purchaseUnitName != null && purchaseUnitName.Count > 0)

                refTypesToFetch.Add(EntityType.UnitOfMeasureSet);

            #endregion

            #region terms
            List<string> terms = salesOrders.Select(s => s.Terms).Distinct().ToList();
            refsToCheck.Add(EntityType.Terms, terms);
            #endregion

            #region multicurrency
            List<string> currencyName = salesOrders.Select(s => s.Currency).Distinct().ToList();
            refsToCheck.Add(EntityType.Currency, currencyName);

            #endregion

            #region

            // Sites are stored by name, and ItemSites is loaded when the list has an entry and the
            // session's qbXML version supports the query.
            var siteName = salesOrders.Select(s => s.InventorySite).Distinct().ToList();
            refsToCheck.Add(EntityType.InventorySite, siteName);
            if (siteName?.Count > 0 && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                refTypesToFetch.Add(EntityType.ItemSites);


            #endregion

            // A RefThreadCount of 0 or below -1 makes ParallelOptions throw, and any failed load
            // surfaces as an AggregateException before the map is returned.
            var refThreadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(refTypesToFetch, new ParallelOptions { MaxDegreeOfParallelism = refThreadCount }, (entity) =>
            {
                PaginateAndFetchAll(job, entity);
            });
            return refsToCheck;
        }

        #endregion
    }
}
