/*
 * Builds, for a batch of invoices, a map from entity type to the reference names the import will
 * need to resolve. PopulateInvoiceRefNames reads some names straight from the invoice fields.
 * Other types are queued, depending on lookup strategies and import settings, and their names are
 * read from the company file by running one query per type in parallel. EntityElements supplies
 * each query's element list, which is used both to build the where clause and to choose the
 * returned fields. The parallel results are merged into the shared dictionary under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using ImportService.Controller;

using QBService;

using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

using ImportService.Helper;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// Maps an entity type to the element names passed to the query layer, each one a
        /// TheObffuscatorItem string picked by index. Item 0 is in every list, and item 1 is in all
        /// of them except ItemSites and SalesRep. The job is read only in the UnitOfMeasureSet
        /// case, so the other types do not touch it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> EntityElements(EntityType entityType, ImportJob job)
        {
            // Stays null for any type without a case, such as Item or Invoice, and the caller then
            // passes that null on as the element list.
            List<string> elements = null;
            switch(entityType)
            {
                case EntityType.Account:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(2), TheObffuscatorItem(3), TheObffuscatorItem(4), TheObffuscatorItem(5) };
                    break;
                case EntityType.Class:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(2) };
                    break;
                case EntityType.Currency:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(6), TheObffuscatorItem(7), TheObffuscatorItem(8) };
                    break;
                case EntityType.Customer:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(2),  TheObffuscatorItem(9), TheObffuscatorItem(10), TheObffuscatorItem(11), TheObffuscatorItem(12), TheObffuscatorItem(13), TheObffuscatorItem(4), TheObffuscatorItem(14), TheObffuscatorItem(15) };
                    break;
                case EntityType.CustomerMsg:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1) };
                    break;
                case EntityType.Entity:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(2) };
                    break;
                case EntityType.Employee:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(2), TheObffuscatorItem(10), TheObffuscatorItem(15), TheObffuscatorItem(4) };
                    break;
                case EntityType.InventorySite:
                    elements = new List<string> { TheObffuscatorItem(0), TheObffuscatorItem(1) };
                    break;
                case EntityType.ItemSalesTax:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(16), TheObffuscatorItem(17) };
                    break;
                case EntityType.ItemSites:
                    elements = new List<string>{TheObffuscatorItem(0), TheObffuscatorItem(18)};
                    break;
                case EntityType.JobType:
                    elements = new List<string>{TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(2)};
                    break;
                case EntityType.OtherName:
                    elements = new List<string>() {TheObffuscatorItem(0), TheObffuscatorItem(1)};
                    break;
                case EntityType.PayrollItemWage:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1) };
                    break;
                case EntityType.PaymentMethod:
                    elements = new List<string> { TheObffuscatorItem(0), TheObffuscatorItem(1) };
                    break;
                case EntityType.PriceLevel:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(19), TheObffuscatorItem(20), TheObffuscatorItem(21) };
                    break;
                case EntityType.SalesRep:
                    elements = new List<string>{TheObffuscatorItem(0), TheObffuscatorItem(22), TheObffuscatorItem(23) };
                    break;
                case EntityType.SalesTaxCode:
                    elements = new List<string> { TheObffuscatorItem(0), TheObffuscatorItem(1) };
                    break;
                case EntityType.ShipMethod:
                    elements = new List<string> { TheObffuscatorItem(0), TheObffuscatorItem(1) };
                    break;
                case EntityType.Terms:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1) };
                    break;
                case EntityType.Template:
                    elements = new List<string> { TheObffuscatorItem(0), TheObffuscatorItem(1) };
                    break;
                case EntityType.UnitOfMeasureSet:
                    // When SkipUoMForTransactions is set, only the first two elements are
                    // requested; otherwise items 24 and 25 are added, giving four.
                    elements = job.JobContext.ImportSetting.SkipUoMForTransactions ? new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1)}
                                                                                        : new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(24), TheObffuscatorItem(25) };
                    break;
                case EntityType.Vehicle:
                    elements = new List<string>{ TheObffuscatorItem(0), TheObffuscatorItem(1)};
                    break;
                case EntityType.Vendor:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(9), TheObffuscatorItem(10), TheObffuscatorItem(26), TheObffuscatorItem(12), TheObffuscatorItem(27), TheObffuscatorItem(4), TheObffuscatorItem(15) };
                    break;
                case EntityType.VendorType:
                    elements = new List<string>() { TheObffuscatorItem(0), TheObffuscatorItem(1), TheObffuscatorItem(2) };
                    break;
            }
            // A new list is built on every call, so callers on different threads never share or
            // change the same instance.
            return elements;
        }

        /// <summary>
        /// Returns the reference names for every type the invoice import resolves. Types whose
        /// names are taken from the invoices are added directly before any query runs. Types in
        /// entityTypes are looked up afterwards in parallel. Each type lands in exactly one of
        /// these two paths, so no key is added twice and Dictionary.Add does not throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<String>> PopulateInvoiceRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Shared by the sequential code and the parallel workers; after the sequential part,
            // writes happen only inside the lock further down.
            Dictionary<EntityType, List<String>> refNamesByType = new Dictionary<EntityType, List<string>>();
           
            //get distinct refnames
            var invoiceEntities = priverioEntities.Cast<InvoiceEntity>().ToList();
            // Holds the types whose names must come from company-file queries rather than from the
            // invoice data.
            var entityTypes = new List<EntityType>();

            // Keys combine a type prefix, the TheObffuscatorItem(28) separator and the document
            // number, so a credit memo and an invoice with the same DocNumber "1001" give two
            // distinct keys, one starting "CM" and one "INV".
            var invoices = invoiceEntities.Select(ie => (ie.IsCreditMemo ? "CM" : "INV") + TheObffuscatorItem(28) + ie.DocNumber).Distinct().ToList();
            refNamesByType.Add(EntityType.Invoice, invoices);
           
            // For an exact ID or exact name lookup, the customer names on the invoices are used as
            // they are; any other strategy queues Customer for a query.
            if ((job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_ID) || (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME))
            {
                var custRefNames = invoiceEntities.Select(ie => ie.CustomerRefName).Distinct().ToList();
                refNamesByType.Add(EntityType.Customer, custRefNames);

            }
            else
                entityTypes.Add(EntityType.Customer);

            var classNames = invoiceEntities.Select(ie => ie.ClassRefName1).Distinct().ToList();
            var classNames1 = invoiceEntities.Select(ie => ie.ClassRefName2).Distinct().ToList();
            // Names from both class fields are combined with BuilderUtils.AppendList into a single
            // list for the Class key.
            refNamesByType.Add(EntityType.Class, ImportService.Helper.BuilderUtils.AppendList(classNames, classNames1));

            // Account is always queued, whatever the settings are.
            entityTypes.Add(EntityType.Account);

            var msgRefNames = invoiceEntities.Select(ie => ie.MessageRefName).Distinct().ToList();
            refNamesByType.Add(EntityType.CustomerMsg, msgRefNames);

            // Follows the same rule as customers: the invoice item names are used for an exact ID
            // or exact name lookup, and Item is queued otherwise.
            if ((job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_ID) || (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME))
            {
                List<string> refNames = null;
                refNames = invoiceEntities.Select(ie => ie.ItemRefName).Distinct().ToList();
                refNamesByType.Add(EntityType.Item, refNames);
            }
            else
            {
                entityTypes.Add(EntityType.Item);
            }

            
            // Price levels are fetched only when the import applies customer price levels.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
                entityTypes.Add(EntityType.PriceLevel);

            List<string> taxCodeRefNames = invoiceEntities.Select(ie => ie.TxnLineSalesTaxCodeRefName).Distinct().ToList();
            refNamesByType.Add(EntityType.ItemSalesTax, taxCodeRefNames);

            List<string> repNames = invoiceEntities.Select(ie => ie.SalesRepRefName).Distinct().ToList();
            // Distinct on a non-empty invoice list always yields at least one entry, even when
            // every value is null, so SalesRep is queued whenever there are invoices.
            if (repNames != null && repNames.Count > 0)
                entityTypes.Add(EntityType.SalesRep);
            

            // Unlike customers and items, only EXACT_ID keeps the tax code names from the
            // invoices; EXACT_NAME also queues a query here.
            if(job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.EXACT_ID)
            {
                List<string> refNames = null;
                refNames = invoiceEntities.Select(ie => ie.SalesTaxCodeRefName).Distinct().ToList();
                refNamesByType.Add(EntityType.SalesTaxCode, refNames);
            }
            else
            {
                entityTypes.Add(EntityType.SalesTaxCode);
            }


            var shipMethods = invoiceEntities.Select(ie => ie.ShipMethodRefName).Distinct().ToList();
            refNamesByType.Add(EntityType.ShipMethod, shipMethods);

            entityTypes.Add(EntityType.Template);

            // Invoices without InvoiceLines are skipped before the unit-of-measure name is read
            // from the lines.
            List<string> unitOfMeasureSetRefNames = invoiceEntities.Where(ie => ie.InvoiceLines != null).Select(ie => ie.InvoiceLines.UnitOfMeasureSetRefName).Distinct().ToList();
            if (unitOfMeasureSetRefNames != null && unitOfMeasureSetRefNames.Count > 0)
                entityTypes.Add(EntityType.UnitOfMeasureSet);

            List<string> termRefNames = invoiceEntities.Select(ie => ie.TermRefName).Distinct().ToList();
            refNamesByType.Add(EntityType.Terms, termRefNames);

            // InventorySite and ItemSites are both derived from ItemSiteRefName; the first is
            // stored directly, while the second only decides whether the ItemSites query runs.
            List<string> InventorySiteRefNames = invoiceEntities.Select(ie => ie.ItemSiteRefName).Distinct().ToList();
            refNamesByType.Add(EntityType.InventorySite, InventorySiteRefNames);

            List<string> itemSiteRefNames = invoiceEntities.Select(ie => ie.ItemSiteRefName).Distinct().ToList();
            // The null-conditional comparison is false for a null list. ItemSites is queued only
            // if the highest qbXML version the session reports supports that query.
            if (itemSiteRefNames?.Count > 0 && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                entityTypes.Add(EntityType.ItemSites);

            // The value becomes MaxDegreeOfParallelism, and ParallelOptions throws for 0 or for
            // values below -1, while -1 means no limit.
            var refThreadCount = job.JobContext.RefThreadCount;

            Parallel.ForEach(entityTypes, new ParallelOptions { MaxDegreeOfParallelism = refThreadCount }, (entityType) =>
            {
                // Each worker builds its own data store and query factory, linked to each other in
                // both directions, so no query objects are shared across threads.
                var dataStore = new DataStoreImpl();
                var queryFactory = QueryFilterFactory.NewPriverioQueryFilterFactory(job.JobContext.UserGuid, job.JobContext.TargetCompanyFile, job.JobContext.TargetCompanyName);

                dataStore.QueryFactory = queryFactory;
                dataStore.UserGuid = job.JobContext.UserGuid;
                dataStore.TargetCompanyFile = job.JobContext.TargetCompanyFile;
                dataStore.TargetCompanyName = job.JobContext.TargetCompanyName;
                queryFactory.DataStore = dataStore;

                //get entity responses
                var elements = EntityElements(entityType, job);
                // The same element list shapes the where clause and the fields requested, and the
                // third BuildQueryWhere argument is passed as null.
                var responses = queryFactory.GetFilteredResponse(entityType, dataStore.BuildQueryWhere(entityType, elements, null), elements);

                List<string> refNames = null;
                // Each type selects its own name field: Terms and Template use Name, Item uses
                // FullName, SalesRep uses ReferringRep, and most others use RefName.
                switch(entityType)
                {
                    case EntityType.Terms:
                        refNames = responses.Cast<TermsEntity>().Select(e => e.Name).ToList();
                        break;
                    case EntityType.Account:
                        refNames = responses.Cast<AccountEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.Customer:
                        refNames = responses.Cast<CustomerEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.Employee:
                        refNames = responses.Cast<EmployeeEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.Entity:
                        refNames = responses.Cast<EntityEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.InventorySite:
                        refNames = responses.Cast<InventorySiteEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.Item:
                        refNames = responses.Cast<ItemEntity>().Select(e => e.FullName).ToList();
                        break;
                    case EntityType.ItemSalesTax:
                        refNames = responses.Cast<ItemSalesTaxEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.ItemSites:
                        // Item and site names are joined with the same TheObffuscatorItem(28)
                        // separator used for the invoice keys, giving one entry per item and site
                        // pair.
                        refNames = responses.Cast<ItemSitesEntity>().Select(e => e.ItemRefName + TheObffuscatorItem(28) + e.SiteRefName).ToList();
                        break;
                    case EntityType.JobType:
                        refNames = responses.Cast<CustomerEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.PriceLevel:
                        refNames = responses.Cast<PriceLevelEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.SalesRep:
                        refNames = responses.Cast<SalesRepEntity>().Select(e => e.ReferringRep).ToList();
                        break;
                    case EntityType.SalesTaxCode:
                        refNames = responses.Cast<SalesTaxCodeEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.ShipMethod:
                        refNames = responses.Cast<ShipMethodEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.Template:
                        refNames = responses.Cast<TemplateEntity>().Select(e => e.Name).ToList();
                        break;
                    case EntityType.UnitOfMeasureSet:
                        refNames = responses.Cast<UnitOfMeasureSetEntity>().Select(e => e.RefName).ToList();
                        break;
                    case EntityType.Vendor:
                        refNames = responses.Cast<VendorEntity>().Select(e => e.RefName).ToList();
                        break;
                }

                // Types without a case above leave refNames null and are not added. Every type
                // that can be queued in this method does have a case.
                if (refNames != null)
                {
                    // Dictionary is not safe for concurrent writes, so each worker adds its result
                    // under a lock on the shared map.
                    lock (refNamesByType)
                    {
                        refNamesByType.Add(entityType, refNames);
                    }
                }
            });

            // Parallel.ForEach returns only after all workers finish, so the map is complete here.
            // Any exception from a worker surfaces as an AggregateException instead.
            return refNamesByType;
        }
    }
}
