/*
 * Collects the reference names that a batch of estimate, purchase order or sales order entities
 * points to. Each method casts the batch to its entity type, takes the distinct values of each
 * reference field, and sorts the reference kinds into two groups. Kinds whose lookup strategy lets
 * the raw names act as keys go into the returned dictionary, keyed by EntityType. The other kinds
 * are queued and resolved in a Parallel.ForEach, with a fresh RefChecker built from the shared job
 * for each kind. The method returns only after every queued lookup has finished, and a lookup that
 * throws is logged and skipped without stopping the rest.
 */
using CsvHelper.Expressions;
using FileHelpers;
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// Gathers reference names for estimate entities. Customer and item names go straight into
        /// the result under DEFAULT or EXACT_NAME lookup, and sales tax codes only under DEFAULT;
        /// otherwise those kinds join SalesRep, Template and the optional PriceLevel,
        /// UnitOfMeasureSet and ItemSites kinds in the RefChecker pass. NoInlining keeps the method
        /// in its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Dictionary<EntityType, List<string>> PopulateEstimateRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Holds only the kinds resolved from the entities' own values. Each key is added at
            // most once, because Dictionary.Add throws on a repeated key.
            Dictionary<EntityType, List<string>> refNamesDictionary = new Dictionary<EntityType, List<string>>();

            // ToList forces the cast of every element here, so one entity of another type throws
            // InvalidCastException before any work starts. The many Select passes below and the
            // parallel loop then all read this single list.
            List<EstimateEntity> entities = priverioEntities.Cast<EstimateEntity>().ToList();
            // Kinds that need a RefChecker query. The order here only sets the order in which
            // kinds are handed to Parallel.ForEach, not the order in which they finish.
            List<EntityType> refTypeQuerys = new List<EntityType>();

            //Estimate
            List<string> estimateRefNames = entities.Select(p => p.EstimateName).Distinct().ToList();
            // Distinct uses default string equality, so names that differ only in case stay
            // separate and a null name is kept as one entry: "E1", "E1", null becomes "E1", null.
            refNamesDictionary.Add(EntityType.Estimate, estimateRefNames);

            #region customer
            // With DEFAULT or EXACT_NAME the customer names themselves are the lookup keys. Any
            // other strategy queues Customer for a RefChecker query in the parallel loop.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.DEFAULT || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var Customers = entities.Select(p => p.CustomerName).Distinct().ToList();
                refNamesDictionary.Add(EntityType.Customer, Customers);
            }
            else
            {
                // Customer names are selected again inside the loop, so nothing collected here is
                // carried over to the query.
                refTypeQuerys.Add(EntityType.Customer);
            }

            var LinesClasses = entities.Select(p => p.LineClassName).Distinct().ToList();
            var Classes = entities.Select(p => p.ClassName).Distinct().ToList();
            // Line and header class names are de-duplicated separately and then combined by
            // BuilderUtils.AppendList. Class is never queued, so its names come only from this
            // entry.
            refNamesDictionary.Add(EntityType.Class, BuilderUtils.AppendList(LinesClasses, Classes));

            var CustomerMsg = entities.Select(p => p.CustomerMsg).Distinct().ToList();
            // Customer messages always go in directly; no strategy setting affects them.
            refNamesDictionary.Add(EntityType.CustomerMsg, CustomerMsg);

            #endregion
            #region item
            // Same rule as for customers: DEFAULT or EXACT_NAME stores the LineItemName values as
            // keys, and any other strategy defers to PopulateItemRefNames.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.DEFAULT || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var Items = entities.Select(p => p.LineItemName).Distinct().ToList();
                refNamesDictionary.Add(EntityType.Item, Items);
            }
            else
            {
                refTypeQuerys.Add(EntityType.Item);
            }
            #endregion

            // PriceLevel is queued only when the customer price level setting is on. Its
            // RefChecker call takes no names from the entities.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
            {
                refTypeQuerys.Add(EntityType.PriceLevel);
            }

            //ItemSalesTax
            var ItemSalesTaxCodes = entities.Select(p => p.ItemSalesTaxCode).Distinct().ToList();
            // Item sales tax codes are always stored directly, whatever the tax code strategy.
            refNamesDictionary.Add(EntityType.ItemSalesTax, ItemSalesTaxCodes);

            //需要SC
            refTypeQuerys.Add(EntityType.SalesRep);

            // Unlike customers and items, only DEFAULT counts here. EXACT_NAME sends sales tax
            // codes to the query pass as well.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.DEFAULT)
            {
                var SalesTaxCode = entities.Select(p => p.SaleTaxCode).Distinct().ToList();
                refNamesDictionary.Add(EntityType.SalesTaxCode, SalesTaxCode);
            }
            else
            {
                refTypeQuerys.Add(EntityType.SalesTaxCode);
            }

            // Template is queued unconditionally, as is SalesRep above. So every call runs at
            // least these two lookups, even for an empty entity list.
            refTypeQuerys.Add(EntityType.Template);
            // Null schema names are filtered out before Distinct, unlike the other fields.
            // UnitOfMeasureSet is therefore queued only when at least one entity names a schema:
            // schema names null, null give an empty list and no query.
            var UnitOfMeasureSets = entities.Where(p => p.UOMSchemaName != null).Select(p => p.UOMSchemaName).Distinct().ToList();
            if (UnitOfMeasureSets != null && UnitOfMeasureSets.Count > 0)
                refTypeQuerys.Add(EntityType.UnitOfMeasureSet);

            var Terms = entities.Select(p => p.TermsName).Distinct().ToList();
            refNamesDictionary.Add(EntityType.Terms, Terms);

            var Currencys = entities.Select(p => p.CurrencyCode).Distinct().ToList();
            refNamesDictionary.Add(EntityType.Currency, Currencys);

            var Sites = entities.Select(p => p.Site).Distinct().ToList();
            // Sites keeps nulls, so three entities with no site still give a list holding one
            // null, with Count 1.
            refNamesDictionary.Add(EntityType.InventorySite, Sites);

            //ItemSite
            if (Sites?.Count > 0
                && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
            {
                // ItemSites is queued only when Sites is non-empty and the QBXML version derived
                // from QBSessionManager.MaxVersion supports that query. An empty entity list
                // leaves Sites empty and skips it.
                refTypeQuerys.Add(EntityType.ItemSites);
            }
            // RefThreadCount caps the number of concurrent lookups, and -1 removes the cap.
            // ParallelOptions throws ArgumentOutOfRangeException for 0 or any value below -1, and
            // that throw happens outside the per-kind try, so it leaves the method.
            int threadCount = job.JobContext.RefThreadCount;
            // Parallel.ForEach blocks until every queued kind is done, so no lookup is still
            // running when the dictionary is returned. The lambda only reads the captured lists
            // entities, UnitOfMeasureSets and Sites, none of which change after this point.
            Parallel.ForEach(refTypeQuerys, new ParallelOptions { MaxDegreeOfParallelism = threadCount }, refType =>
            {
                try
                {
                    // A new RefChecker for each kind means no checker instance is shared between
                    // threads. All of them are built from the same job.
                    RefChecker refChecker = new RefChecker(job);
                    List<string> tempList = new List<string>();

                    //Customer
                    if (refType == EntityType.Customer)
                    {
                        var customers = entities.Select(p => p.CustomerName).Distinct().ToList();
                        // Receives every distinct CustomerName, the same list the dictionary
                        // branch would have stored, so RefChecker applies the non-default strategy
                        // to it.
                        refChecker.PopulateCustomerRefNames(customers);
                    }

                    //Item
                    if (refType == EntityType.Item)
                    {
                        var lineItems = entities.Select(p => p.LineItemName).Distinct().ToList();
                        // Reached only when the item strategy is neither DEFAULT nor EXACT_NAME.
                        refChecker.PopulateItemRefNames(lineItems);
                    }

                    //SalesRep
                    //不需要考虑business rule过滤
                    if (refType == EntityType.SalesRep)
                    {
                        var SalesReps = entities.Select(p => p.SaleRepName).Distinct().ToList();

                        // Sales reps are always queried, so their names never appear in the
                        // returned dictionary.
                        refChecker.PopulateSalesRepRefNames(SalesReps);
                    }

                    //SalesTaxCode
                    if (refType == EntityType.SalesTaxCode)
                    {
                        var SaleTaxCodes = entities.Select(p => p.SaleTaxCode).Distinct().ToList();
                        // Reached only under a non-DEFAULT tax code strategy, the other side of
                        // the dictionary branch above.
                        refChecker.PopulateSalesTaxCodeRefNames(SaleTaxCodes);
                    }

                    //Template
                    if (refType == EntityType.Template)
                    {
                        var templateNames = entities.Select(p => p.Template).Distinct().ToList();
                        // Template names arrive with duplicates removed but any null kept as a
                        // single entry.
                        refChecker.PopulateEstimateTemplateRefNames(templateNames);
                    }

                    //Terms
                    if (refType == EntityType.Terms)
                    {
                        var termsNames = entities.Select(p => p.TermsName).Distinct().ToList();
                        refChecker.PopulateTermsRefNames(termsNames);
                    }

                    //UnitOfMeasureSets
                    if (refType == EntityType.UnitOfMeasureSet)
                    {
                        // Reuses the schema list built before the loop, so this call never
                        // receives a null schema name.
                        refChecker.PopulateUOMSchemaRefNames(UnitOfMeasureSets);
                    }

                    //Currency
                    if (refType == EntityType.Currency)
                    {
                        var currencys = entities.Select(p => p.CurrencyCode).Distinct().ToList();
                        refChecker.PopulateCurrencyRefNames(currencys);
                    }

                    //InventorySite
                    if (refType == EntityType.InventorySite)
                    {
                        refChecker.PopulateInventorySiteRefNames(Sites);
                    }

                    //ItemSite
                    if (refType == EntityType.ItemSites)
                    {
                        // Uses the same Sites list that was stored under InventorySite, including
                        // any null entry.
                        refChecker.PopulateItemSiteRefNames(Sites);
                    }

                    //PriceLevel
                    if (refType == EntityType.PriceLevel)
                    {
                        // Runs only when ApplyCustomerPriceLevel queued PriceLevel.
                        refChecker.PopulatePriceLevelRefNames();
                    }

                    tempList.Clear();
                }
                catch (Exception e)
                {
                    // Catching here keeps one failing kind from ending the loop or surfacing as an
                    // AggregateException. Only the message is logged, and that kind simply goes
                    // unresolved.
                    Log.Error("ReferenceLoaderManager CreatePackage:" + e.Message);
                }
            });

            // Holds only the directly collected kinds. Results of the queued lookups stay with the
            // RefChecker calls and are not added here.
            return refNamesDictionary;

        }

        /// <summary>
        /// Gathers reference names for purchase order entities. Vendor names are used directly only
        /// under DEFAULT, and customer and item names under DEFAULT or EXACT_NAME; otherwise they
        /// are queried. Account and Template are always queried, and UnitOfMeasureSet and ItemSites
        /// are queried when the entities and the QBXML version allow. There is no sales rep, tax
        /// code or price level handling here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Dictionary<EntityType, List<string>> PopulatePORefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> refNamesDictionary = new Dictionary<EntityType, List<string>>();
            // As in the estimate method, a single entity that is not a PurchaseOrderEntity makes
            // this cast throw before anything else runs.
            List<PurchaseOrderEntity> entities = priverioEntities.Cast<PurchaseOrderEntity>().ToList();
            List<EntityType> refTypeQuerys = new List<EntityType>();

            //PurchaseOrder
            List<string> purchaseOrders = entities.Select(p => p.PurchaseOrderName).Distinct().ToList();
            refNamesDictionary.Add(EntityType.PurchaseOrder, purchaseOrders);

            //PO不需要考虑businessRule
            //Vendor
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.DEFAULT)
            {
                // Vendor uses a stricter rule than customer: EXACT_NAME sends vendors to the query
                // pass too.
                var vendors = entities.Select(p => p.VendorName).Distinct().ToList();
                refNamesDictionary.Add(EntityType.Vendor, vendors);
            }
            else
            {
                refTypeQuerys.Add(EntityType.Vendor);
            }

            //Customer
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.DEFAULT || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var Customers = entities.Select(p => p.CustomerName).Distinct().ToList();
                // Header and line customer/job names are de-duplicated separately and then joined,
                // so a name used at both levels appears twice: CustomerName "C1" with
                // LineCustomerJobName "C1" gives "C1", "C1".
                Customers.AddRange(entities.Select(p => p.LineCustomerJobName).Distinct().ToList());
                refNamesDictionary.Add(EntityType.Customer, Customers);
            }
            else
            {
                refTypeQuerys.Add(EntityType.Customer);
            }

            //Account
            refTypeQuerys.Add(EntityType.Account);

            //Item
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.DEFAULT || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                // Item names follow the same DEFAULT or EXACT_NAME rule as in the estimate method.
                var Items = entities.Select(p => p.LineItemName).Distinct().ToList();
                refNamesDictionary.Add(EntityType.Item, Items);
            }
            else
            {
                refTypeQuerys.Add(EntityType.Item);
            }

            var Currencys = entities.Select(p => p.CurrencyCode).Distinct().ToList();
            // Currency codes and terms names always go in directly for purchase orders.
            refNamesDictionary.Add(EntityType.Currency, Currencys);

            var Terms = entities.Select(p => p.TermsName).Distinct().ToList();
            refNamesDictionary.Add(EntityType.Terms, Terms);

            //需要SC
            refTypeQuerys.Add(EntityType.Template);

            //需要UNITOFMEASURESET
            var UnitOfMeasureSets = entities.Where(p => p.UOMSchemaName != null).Select(p => p.UOMSchemaName).Distinct().ToList();
            // UnitOfMeasureSet is queued only if some entity has a non-null schema name.
            if (UnitOfMeasureSets != null && UnitOfMeasureSets.Count > 0)
                refTypeQuerys.Add(EntityType.UnitOfMeasureSet);

            var Classes = entities.Select(p => p.ClassName).Distinct().ToList();
            var LinesClasses = entities.Select(p => p.LineClassName).Distinct().ToList();
            // AddRange joins the two separately de-duplicated lists, so a class used on both
            // header and line appears twice in the Class entry. The estimate method joins its
            // class lists with BuilderUtils.AppendList instead.
            Classes.AddRange(LinesClasses);
            refNamesDictionary.Add(EntityType.Class, Classes);

            var ShipMethods = entities.Select(p => p.ShipMethod).Distinct().ToList();
            // Ship methods are stored directly, with any null kept as one entry.
            refNamesDictionary.Add(EntityType.ShipMethod, ShipMethods);

            //ItemSite
            var Sites = entities.Select(p => p.Site).Distinct().ToList();
            // Here Sites only decides whether ItemSites is queued; unlike estimates and sales
            // orders, it is not stored in the dictionary. A list holding only null still counts as
            // non-empty.
            if (Sites?.Count > 0
                && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
            {
                refTypeQuerys.Add(EntityType.ItemSites);
            }


            // The same ParallelOptions limits apply: 0 or a value below -1 throws outside the try.
            int threadCount = job.JobContext.RefThreadCount;
            // Blocks until every queued purchase order kind has finished.
            Parallel.ForEach(refTypeQuerys, new ParallelOptions { MaxDegreeOfParallelism = threadCount }, refType =>
            {
                try
                {
                    // One checker per kind, all built from the shared job.
                    RefChecker refChecker = new RefChecker(job);
                    List<string> tempList = new List<string>();

                    //Vendor
                    if (refType == EntityType.Vendor)
                    {
                        var vendors = entities.Select(p => p.VendorName).Distinct().ToList();
                        // Reached only when the vendor strategy is not DEFAULT.
                        refChecker.PopulateVendorRefNames(vendors);
                    }

                    //Customer
                    if (refType == EntityType.Customer)
                    {
                        var customers = entities.Select(p => p.CustomerName).Distinct().ToList();
                        customers.AddRange(entities.Select(p => p.LineCustomerJobName).Distinct().ToList());
                        // Gets the same joined header-plus-line list, duplicates across the two
                        // levels included, that the dictionary branch would have stored.
                        refChecker.PopulateCustomerRefNames(customers);
                    }

                    //Account
                    if (refType == EntityType.Account)
                    {
                        // AP account and line account names are each de-duplicated and then
                        // concatenated, so a value present in both fields is passed twice.
                        // PopulateAccountNameOrNumberRefNames receives them as one list.
                        var accountNames = entities.Select(p => p.APAccountName).Distinct().Concat(entities.Select(p => p.LineAccountName).Distinct()).ToList();
                        refChecker.PopulateAccountNameOrNumberRefNames(accountNames);
                    }

                    //Item
                    if (refType == EntityType.Item)
                    {
                        var lineItemNames = entities.Select(p => p.LineItemName).Distinct().ToList();
                        // Reached only when the item strategy is neither DEFAULT nor EXACT_NAME.
                        refChecker.PopulateItemRefNames(lineItemNames);
                    }

                    //Currency
                    if (refType == EntityType.Currency)
                    {
                        var currencys = entities.Select(p => p.CurrencyCode).Distinct().ToList();
                        refChecker.PopulateCurrencyRefNames(currencys);
                    }

                    //Terms
                    if (refType == EntityType.Terms)
                    {
                        var termsNames = entities.Select(p => p.TermsName).Distinct().ToList();
                        refChecker.PopulateTermsRefNames(termsNames);
                    }

                    //Template
                    if (refType == EntityType.Template)
                    {
                        var templateNames = entities.Select(p => p.Template).Distinct().ToList();
                        // Purchase orders use the same template call,
                        // PopulateEstimateTemplateRefNames, as estimates and sales orders.
                        refChecker.PopulateEstimateTemplateRefNames(templateNames);
                    }

                    //UnitOfMeasureSets
                    if (refType == EntityType.UnitOfMeasureSet)
                    {
                        // Gets the pre-filtered schema list, which never contains null.
                        refChecker.PopulateUOMSchemaRefNames(UnitOfMeasureSets);
                    }

                    //Class
                    if (refType == EntityType.Class)
                    {
                        var classNames = entities.Select(p => p.ClassName).Distinct().ToList();
                        var lineClassNames = entities.Select(p => p.LineClassName).Distinct().ToList();
                        refChecker.PopulateClassRefNames(classNames);
                        refChecker.PopulateClassRefNames(lineClassNames);
                    }

                    if(refType == EntityType.ShipMethod)
                        refChecker.PopulateShipMethodRefNames(ShipMethods);

                    //InventorySite
                    if (refType == EntityType.InventorySite)
                    {
                        refChecker.PopulateInventorySiteRefNames(Sites);
                    }

                    //ItemSite
                    if (refType == EntityType.ItemSites)
                    {
                        // Gets the purchase order Sites list, possibly holding one null entry.
                        refChecker.PopulateItemSiteRefNames(Sites);
                    }

                    tempList.Clear();
                }
                catch (Exception ex)
                {
                    // A failing kind is logged by message only; the other kinds keep running.
                    Log.Error("ReferenceLoaderManager CreatePackage:" + ex.Message);
                }
            });
            // Holds only the directly collected kinds for purchase orders.
            return refNamesDictionary;

        }

        /// <summary>
        /// Gathers reference names for sales order entities by the same steps as the estimate
        /// method, field for field. The only differences are the entity type the batch is cast to
        /// and the SalesOrder key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Dictionary<EntityType, List<string>> PopulateSORefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> refNamesDictionary = new Dictionary<EntityType, List<string>>();

            // A single entity that is not a SalesOrderEntity makes this cast throw before anything
            // else runs.
            List<SalesOrderEntity> entities = priverioEntities.Cast<SalesOrderEntity>().ToList();
            List<EntityType> refTypeQuerys = new List<EntityType>();

            //SalesOrder
            List<string> estimateRefNames = entities.Select(p => p.SalesOrderName).Distinct().ToList();
            // estimateRefNames here holds the distinct SalesOrderName values stored under the
            // SalesOrder key.
            refNamesDictionary.Add(EntityType.SalesOrder, estimateRefNames);

            //不能考虑businessRule
            #region customer
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.DEFAULT || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                // Under DEFAULT or EXACT_NAME, the distinct customer names themselves become the
                // lookup keys.
                var Customers = entities.Select(p => p.CustomerName).Distinct().ToList();
                refNamesDictionary.Add(EntityType.Customer, Customers);
            }
            else
            {
                refTypeQuerys.Add(EntityType.Customer);
            }

            var LinesClasses = entities.Select(p => p.LineClassName).Distinct().ToList();
            var Classes = entities.Select(p => p.ClassName).Distinct().ToList();
            // Line and header class names are each de-duplicated and then combined by
            // BuilderUtils.AppendList.
            refNamesDictionary.Add(EntityType.Class, BuilderUtils.AppendList(LinesClasses, Classes));

            var CustomerMsg = entities.Select(p => p.CustomerMsg).Distinct().ToList();
            refNamesDictionary.Add(EntityType.CustomerMsg, CustomerMsg);

            #endregion
            #region item
            // Items are stored directly under DEFAULT or EXACT_NAME and queried otherwise.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.DEFAULT || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var Items = entities.Select(p => p.LineItemName).Distinct().ToList();
                refNamesDictionary.Add(EntityType.Item, Items);
            }
            else
            {
                refTypeQuerys.Add(EntityType.Item);
            }
            #endregion

            // PriceLevel is queued only when customer price levels are applied.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
            {
                refTypeQuerys.Add(EntityType.PriceLevel);
            }

            //ItemSalesTax
            var ItemSalesTaxCodes = entities.Select(p => p.ItemSalesTaxCode).Distinct().ToList();
            refNamesDictionary.Add(EntityType.ItemSalesTax, ItemSalesTaxCodes);

            //需要SC
            refTypeQuerys.Add(EntityType.SalesRep);

            // Only DEFAULT stores sales tax codes directly; EXACT_NAME queues a query.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.DEFAULT)
            {
                var SalesTaxCode = entities.Select(p => p.SaleTaxCode).Distinct().ToList();
                refNamesDictionary.Add(EntityType.SalesTaxCode, SalesTaxCode);
            }
            else
            {
                refTypeQuerys.Add(EntityType.SalesTaxCode);
            }

            // Template, like SalesRep, is queued on every call.
            refTypeQuerys.Add(EntityType.Template);
            // Nulls are dropped before Distinct, so an all-null schema column queues no
            // UnitOfMeasureSet lookup.
            var UnitOfMeasureSets = entities.Where(p => p.UOMSchemaName != null).Select(p => p.UOMSchemaName).Distinct().ToList();
            if (UnitOfMeasureSets != null && UnitOfMeasureSets.Count > 0)
                refTypeQuerys.Add(EntityType.UnitOfMeasureSet);

            var Terms = entities.Select(p => p.TermsName).Distinct().ToList();
            refNamesDictionary.Add(EntityType.Terms, Terms);

            var Currencys = entities.Select(p => p.CurrencyCode).Distinct().ToList();
            refNamesDictionary.Add(EntityType.Currency, Currencys);

            var Sites = entities.Select(p => p.Site).Distinct().ToList();
            // Sites keeps a null entry, which also counts toward the ItemSites check below.
            refNamesDictionary.Add(EntityType.InventorySite, Sites);

            //ItemSite
            if (Sites?.Count > 0
                && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
            {
                // Queued only when Sites is non-empty and the QBXML version derived from
                // QBSessionManager.MaxVersion supports the ItemSites query.
                refTypeQuerys.Add(EntityType.ItemSites);
            }

            // RefThreadCount must be -1 or positive, or ParallelOptions throws outside the
            // per-kind try.
            int threadCount = job.JobContext.RefThreadCount;
            // Returns only after every queued sales order kind has finished.
            Parallel.ForEach(refTypeQuerys, new ParallelOptions { MaxDegreeOfParallelism = threadCount }, refType =>
            {
                try
                {
                    // A fresh checker per kind, so no instance is used by two threads.
                    RefChecker refChecker = new RefChecker(job);
                    List<string> tempList = new List<string>();

                    //Customer
                    if (refType == EntityType.Customer)
                    {
                        var customers = entities.Select(p => p.CustomerName).Distinct().ToList();
                        // Reached only for a customer strategy other than DEFAULT or EXACT_NAME.
                        refChecker.PopulateCustomerRefNames(customers);
                    }

                    //Item
                    if (refType == EntityType.Item)
                    {
                        var lineItems = entities.Select(p => p.LineItemName).Distinct().ToList();
                        refChecker.PopulateItemRefNames(lineItems);
                    }

                    //SalesRep
                    //不需要考虑business rule过滤
                    if (refType == EntityType.SalesRep)
                    {
                        var SalesReps = entities.Select(p => p.SaleRepName).Distinct().ToList();

                        // Sales rep names are never stored directly, so this is their only path.
                        refChecker.PopulateSalesRepRefNames(SalesReps);
                    }

                    //SalesTaxCode
                    if (refType == EntityType.SalesTaxCode)
                    {
                        var saleTaxCodes = entities.Select(p => p.SaleTaxCode).Distinct().ToList();
                        // Reached only when the tax code strategy is not DEFAULT.
                        refChecker.PopulateSalesTaxCodeRefNames(saleTaxCodes);
                    }

                    //Template
                    if (refType == EntityType.Template)
                    {
                        var templateNames = entities.Select(p => p.Template).Distinct().ToList();
                        refChecker.PopulateEstimateTemplateRefNames(templateNames);
                    }

                    //Terms
                    if (refType == EntityType.Terms)
                    {
                        var termsNames = entities.Select(p => p.TermsName).Distinct().ToList();
                        refChecker.PopulateTermsRefNames(termsNames);
                    }

                    //UnitOfMeasureSets
                    if (refType == EntityType.UnitOfMeasureSet)
                    {
                        // Gets the non-null schema list built before the loop.
                        refChecker.PopulateUOMSchemaRefNames(UnitOfMeasureSets);
                    }

                    //Currency
                    if (refType == EntityType.Currency)
                    {
                        var currencys = entities.Select(p => p.CurrencyCode).Distinct().ToList();
                        refChecker.PopulateCurrencyRefNames(currencys);
                    }

                    //InventorySite
                    if (refType == EntityType.InventorySite)
                    {
                        refChecker.PopulateInventorySiteRefNames(Sites);
                    }

                    //ItemSite
                    if (refType == EntityType.ItemSites)
                    {
                        // Gets Sites, the same list stored under InventorySite.
                        refChecker.PopulateItemSiteRefNames(Sites);
                    }

                    //PriceLevel
                    if (refType == EntityType.PriceLevel)
                    {
                        // Runs only when ApplyCustomerPriceLevel is set; no names are passed.
                        refChecker.PopulatePriceLevelRefNames();
                    }

                    tempList.Clear();
                }
                catch (Exception e)
                {
                    // Logs the message and lets the remaining kinds continue.
                    Log.Error("ReferenceLoaderManager CreatePackage:" + e.Message);
                }
            });

            // Holds only the directly collected kinds for sales orders.
            return refNamesDictionary;

        }
    }
}
