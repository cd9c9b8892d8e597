/*
 * Gathers the reference names that bill, sales receipt, received payment and deposit rows point
 * to, and starts full fetches for the reference kinds that cannot be matched by name alone. Each
 * method casts its input rows to one entity type and stores the distinct values of each
 * referencing field in a dictionary keyed by EntityType. The lookup strategies in the job's import
 * settings choose whether a kind gets a name list or goes on the query list instead. The query
 * list is then run through PaginateAndFetchAll in parallel, with concurrency capped by the job's
 * RefThreadCount. Each method blocks until every fetch ends and returns only the name dictionary.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using log4net;
using QBService;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ImportService.Helper;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// NoInlining keeps this method as its own frame, so it appears by name in stack traces and
        /// logs. Every element of priverioEntities must be a BillEntity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateBillRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Cast throws InvalidCastException for any element that is not a BillEntity. ToList
            // forces that check here, before any names are gathered or fetches are started.
            var billEntities = priverioEntities.Cast<BillEntity>().ToList();
            var result = new Dictionary<EntityType, List<string>>();
            var queryEntities = new List<EntityType>();

            #region Synchronous Request

            // Distinct keeps one null entry when some bills have no number, so these lists can
            // contain null.
            List<string> names = billEntities.Select(p => p.Number).Distinct().ToList();
            // Dictionary.Add throws ArgumentException if a key is added twice. Each key is added
            // once per method, and any new kind must keep to that.
            result.Add(EntityType.Bill, names);

            // Under EXACT_NAME, vendor names go into result and vendors are not fetched. Under any
            // other strategy, Vendor is queued for a full fetch and result gets no Vendor key.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> vendors = billEntities.Select(p => p.Vendor).Distinct().ToList();
                result.Add(EntityType.Vendor, vendors);
            }
            else
            {
                queryEntities.Add(EntityType.Vendor);
            }

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customers = billEntities.Select(p => p.LineCustomer).Distinct().ToList();
                customers.AddRange(billEntities.Select(p => p.LineCustomer).Distinct().ToList());
                result.Add(EntityType.Customer, customers);
            }
            else
                queryEntities.Add(EntityType.Customer);

            #endregion

            #region Parallel Request

            // Accounts are always fetched in full, whatever the lookup settings say.
            queryEntities.Add(EntityType.Account);

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> items = billEntities.Select(p => p.Item).Distinct().ToList();
                result.Add(EntityType.Item, items);
            }
            else
                queryEntities.Add(EntityType.Item);

            // ExchangeRate values are stored under the Currency key. For example, rates "EUR",
            // "EUR" and "USD" give ["EUR", "USD"].
            List<string> currencyRefs = billEntities.Select(p => p.ExchangeRate).Distinct().ToList();
            result.Add(EntityType.Currency, currencyRefs);

            List<string> termRefs = billEntities.Select(p => p.Terms).Distinct().ToList();
            result.Add(EntityType.Terms, termRefs);

            List<string> shipToSalesRep = billEntities.Select(p => p.ExpSalesRep).Distinct().ToList();
            List<string> salesRep = billEntities.Select(p => p.LineSalesRep).Distinct().ToList();

            if ((shipToSalesRep != null && shipToSalesRep.Count > 0) || (salesRep != null && salesRep.Count > 0))
                queryEntities.Add(EntityType.SalesRep);

            // Where drops null and empty values, so UnitOfMeasureSet is queued only when at least
            // one bill names a unit. For example, null, "" and "Each" give ["Each"], which has a
            // count of 1, so the set is queued.
            List<string> unitOfMeasureSetRefs = billEntities.Where(p => !string.IsNullOrEmpty(p.UnitOfMeasure)).Select(p => p.UnitOfMeasure).Distinct().ToList();

            if (unitOfMeasureSetRefs != null && unitOfMeasureSetRefs.Count > 0)
                queryEntities.Add(EntityType.UnitOfMeasureSet);

            // The distinct inventory site values, including a possible null, are kept as names
            // under InventorySite.
            List<string> inventorySites = billEntities.Select(p => p.InventorySite).Distinct().ToList();
            result.Add(EntityType.InventorySite, inventorySites);

            List<string> itemInventorySites = billEntities.Select(p => p.InventorySite).Distinct().ToList();
            if (itemInventorySites?.Count > 0)
            {
                // ItemSites is queued only when QbXmlSupport reports the query as supported for
                // the highest qbXML version the session allows. On older versions it is skipped
                // rather than sent.
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                    queryEntities.Add(EntityType.ItemSites);
            }

            // RefThreadCount becomes MaxDegreeOfParallelism. ParallelOptions rejects 0 with
            // ArgumentOutOfRangeException, and -1 means no limit.
            int threadCount = job.JobContext.RefThreadCount;
            // Parallel.ForEach returns only after every queued kind has been fetched. An exception
            // from any fetch surfaces as an AggregateException, so no result is returned in that
            // case. All fetches share the same job object, so anything they write to it is written
            // from several threads.
            Parallel.ForEach(queryEntities, new ParallelOptions { MaxDegreeOfParallelism = threadCount }, refType => PaginateAndFetchAll(job, refType));
            #endregion

            // result holds only the names gathered from the rows. Whatever PaginateAndFetchAll
            // produces is not part of it.
            return result;
        }

        /// <summary>
        /// Follows the same pattern as the bill method, over SalesReceiptEntity rows, with more
        /// name kinds and more fetched kinds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateSRRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            var salesReceiptEntities = priverioEntities.Cast<SalesReceiptEntity>().ToList();

            var queryEntities = new List<EntityType>();

            #region Synchronous Request

            List<string> names = salesReceiptEntities.Select(p => p.Number).Distinct().ToList();
            result.Add(EntityType.SalesReceipt, names);

            // EXACT_NAME records the distinct receipt customers as names. Any other strategy
            // queues Customer for a full fetch and leaves that key out of result.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customers = salesReceiptEntities.Select(p => p.Customer).Distinct().ToList();
                result.Add(EntityType.Customer, customers);
            }
            else
                queryEntities.Add(EntityType.Customer);

            List<string> classNames = salesReceiptEntities.Select(p => p.Class).Distinct().ToList();
            List<string> classRef = salesReceiptEntities.Select(p => p.Class).Distinct().ToList();
            result.Add(EntityType.Class, BuilderUtils.AppendList(classNames, classRef));

            #endregion

            #region Parallel Request

            queryEntities.Add(EntityType.Account);

            // Memo values are gathered under the CustomerMsg key.
            List<string> customerMsgs = salesReceiptEntities.Select(p => p.Memo).Distinct().ToList();
            result.Add(EntityType.CustomerMsg, customerMsgs);

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> items = salesReceiptEntities.Select(p => p.Item).Distinct().ToList();
                result.Add(EntityType.Item, items);
            }
            else 
                queryEntities.Add(EntityType.Item);

            // Price levels are fetched only when the import applies customer price levels.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
                queryEntities.Add(EntityType.PriceLevel);

            List<string> itemSalesTaxRef = salesReceiptEntities.Select(p => p.ItemSalesTax).Distinct().ToList();
            result.Add(EntityType.ItemSalesTax, itemSalesTaxRef);

            // Sales reps are always fetched for sales receipts, whether or not any receipt names
            // one.
            queryEntities.Add(EntityType.SalesRep);

            // Tax codes follow their own lookup strategy: names under EXACT_NAME, a full fetch
            // otherwise.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> taxCodes = salesReceiptEntities.Select(p => p.SalesTaxCode).Distinct().ToList();
                result.Add(EntityType.SalesTaxCode, taxCodes);
            }
            else
                queryEntities.Add(EntityType.SalesTaxCode);

            List<string> shipMethodRefs = salesReceiptEntities.Select(p => p.ShipMethod).Distinct().ToList();
            result.Add(EntityType.ShipMethod, shipMethodRefs);

            // Templates are always fetched in full for sales receipts.
            queryEntities.Add(EntityType.Template);

            // Null and empty units are filtered out, so UnitOfMeasureSet is queued only when at
            // least one receipt names a unit.
            List<string> unitOfMeasureSetRefs = salesReceiptEntities.Where(p => !string.IsNullOrEmpty(p.UnitOfMeasure)).Select(p => p.UnitOfMeasure).Distinct().ToList();

            if (unitOfMeasureSetRefs != null && unitOfMeasureSetRefs.Count > 0)
                queryEntities.Add(EntityType.UnitOfMeasureSet);

            List<string> paymentMethodRefs = salesReceiptEntities.Select(p => p.PaymentMethod).Distinct().ToList();
            result.Add(EntityType.PaymentMethod, paymentMethodRefs);

            List<string> currencyRefs = salesReceiptEntities.Select(p => p.ExchangeRate).Distinct().ToList();
            result.Add(EntityType.Currency, currencyRefs);

            List<string> inventorySites = salesReceiptEntities.Select(p => p.InventorySite).Distinct().ToList();
            result.Add(EntityType.InventorySite, inventorySites);

            List<string> itemInventorySites = salesReceiptEntities.Select(p => p.InventorySite).Distinct().ToList();
            if (itemInventorySites?.Count > 0)
            {
                // As with bills, ItemSites is queued only when the session's highest qbXML version
                // supports that query.
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
                    queryEntities.Add(EntityType.ItemSites);
            }

            int threadCount = job.JobContext.RefThreadCount;
            // This blocks until every queued fetch ends. A failing fetch surfaces as an
            // AggregateException instead of a returned result.
            Parallel.ForEach(queryEntities, new ParallelOptions { MaxDegreeOfParallelism = threadCount }, refType => PaginateAndFetchAll(job, refType));
            #endregion

            return result;
        }

        /// <summary>
        /// Handles ReceivePaymentEntity rows. Only customers depend on a lookup setting here, and
        /// accounts are always fetched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulatePaymentRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            var payEntities = priverioEntities.Cast<ReceivePaymentEntity>().ToList();

            var queryEntities = new List<EntityType>();

            #region Synchronous Request
            List<string> names = payEntities.Select(p => p.Number).Distinct().ToList();
            result.Add(EntityType.ReceivePayment, names);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customers = payEntities.Select(p => p.Customer).Distinct().ToList();
                result.Add(EntityType.Customer, customers);
            }
            else
                queryEntities.Add(EntityType.Customer);
            #endregion

            #region Parallel Request

            queryEntities.Add(EntityType.Account);

            // InvoiceNumber values are stored under the Invoice key, so they sit beside the other
            // names in result.
            List<string> invoiceNumbers = payEntities.Select(p => p.InvoiceNumber).Distinct().ToList();
            result.Add(EntityType.Invoice, invoiceNumbers);

            List<string> paymentMethodRefs = payEntities.Select(p => p.PaymentMethod).Distinct().ToList();
            result.Add(EntityType.PaymentMethod, paymentMethodRefs);

            List<string> currencyRefs = payEntities.Select(p => p.ExchangeRate).Distinct().ToList();
            result.Add(EntityType.Currency, currencyRefs);
            #endregion

            // The fetch runs after the parallel region closes, but it behaves the same as in the
            // other methods: it is bounded by RefThreadCount and blocks until all fetches end.
            int threadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(queryEntities, new ParallelOptions { MaxDegreeOfParallelism = threadCount }, refType => PaginateAndFetchAll(job, refType));

            return result;
        }

        /// <summary>
        /// Handles DepositEntity rows. No deposit numbers are gathered, and class names come from
        /// TxnClass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateDepositRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            var depositEntities = priverioEntities.Cast<DepositEntity>().ToList();

            var queryEntities = new List<EntityType>();

            #region Synchronous Request
                
            List<string> classRefs = depositEntities.Select(p => p.TxnClass).Distinct().ToList();
            result.Add(EntityType.Class, classRefs);
            #endregion

            #region Parallel Request

            queryEntities.Add(EntityType.Account);

            // Unlike the other methods, EXACT_NAME adds no customer, vendor or employee name list
            // here. A non-exact strategy only queues the full fetch for that kind.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.EXACT_NAME)
                queryEntities.Add(EntityType.Customer);

            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.EXACT_NAME)
                queryEntities.Add(EntityType.Vendor);

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.EXACT_NAME)
                queryEntities.Add(EntityType.Employee);

            // ReceivedFrom values are stored under the single Entity key rather than split by
            // customer, vendor or employee.
            List<string> entityRefs = depositEntities.Select(p => p.ReceivedFrom).Distinct().ToList();
            result.Add(EntityType.Entity, entityRefs);

            List<string> paymentMethodRefs = depositEntities.Select(p => p.PaymentMethod).Distinct().ToList();
            result.Add(EntityType.PaymentMethod, paymentMethodRefs);

            List<string> currencyRefs = depositEntities.Select(p => p.ExchangeRate).Distinct().ToList();
            result.Add(EntityType.Currency, currencyRefs);
            #endregion

            int threadCount = job.JobContext.RefThreadCount;
            // This blocks until the queued fetches finish. Only the deposit name dictionary is
            // returned.
            Parallel.ForEach(queryEntities, new ParallelOptions { MaxDegreeOfParallelism = threadCount }, refType => PaginateAndFetchAll(job, refType));

            return result;
        }
    }
}
