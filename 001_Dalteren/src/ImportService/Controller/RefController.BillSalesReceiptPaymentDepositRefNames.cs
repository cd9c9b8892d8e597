/*
 * Builds, for four kinds of transaction (bills, sales receipts, received payments and deposits), a
 * map from entity type to the reference names the import will need to resolve. Each method casts
 * the incoming entities to its own concrete type. For types it can match by name, it collects
 * distinct field values straight from the rows; it queues the other types in a list. The queued
 * types are then fetched concurrently through GenericXmlDataReader.Instance.GetRefNames, capped by
 * the job's RefThreadCount, and added to the same dictionary under a lock. Each entity type may
 * appear in the map once only, because Dictionary.Add throws on a repeated key.
 */
using ImportService.Helper;
using log4net;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ImportService.Controller
{
	public partial class RefController
	{   
        /// <summary>
        /// Returns the bill reference map. Cast throws InvalidCastException if any element is not a
        /// BillEntity, so the list passed in must hold only bills.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateBillRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            List<BillEntity> Bills = priverioEntities.Cast<BillEntity>().ToList();
            Dictionary<EntityType, List<String>> refNames = new Dictionary<EntityType, List<string>>();
            // Holds the types whose names come from the reader instead of from the bill rows. A
            // type already put into refNames must not also be queued here, or the Add in the
            // parallel loop throws ArgumentException.
            List<EntityType> refEntities = new List<EntityType>();
            // Distinct uses the default case-sensitive string comparison and keeps a null value as
            // one entry, so "A1" and "a1" stay as two separate names.
            List<String> billNumbers = Bills.Select(x => x.DOC_NUMBER).Distinct().ToList();
            refNames.Add(EntityType.Bill, billNumbers);
            // Under EXACT_NAME the vendor keys on the bills are the names to match; under any
            // other strategy the full vendor list is queued for the reader.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<String> vendors = Bills.Select(x => x.VEND_KEY).Distinct().ToList();
                refNames.Add(EntityType.Vendor, vendors);
            }
            else
            {
                refEntities.Add(EntityType.Vendor);
            }

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<String> customers = Bills.Select(x => x.CUST).Distinct().ToList();
                // Customer codes and job codes are de-duplicated separately and then joined. A
                // value used as both, such as CUST "Smith" and JOB_CODE "Smith", therefore appears
                // twice in the Customer list.
                customers.AddRange(Bills.Select(x => x.JOB_CODE).Distinct().ToList());
                refNames.Add(EntityType.Customer, customers);
            }
            else
            {
                refEntities.Add(EntityType.Customer);
            }

            // The full account list is always fetched, whatever the lookup settings are.
            refEntities.Add(EntityType.Account);

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<String> items = Bills.Select(x => x.ITEM_NO).Distinct().ToList();
                refNames.Add(EntityType.Item, items);
            }
            else
            {
                refEntities.Add(EntityType.Item);
            }

            List<String> currencies = Bills.Select(x => x.CUSTOMER_CURRENCY_CODE).Distinct().ToList();
            refNames.Add(EntityType.Currency, currencies);

            List<String> terms = Bills.Select(x => x.TERMS_CODE).Distinct().ToList();
            refNames.Add(EntityType.Terms, terms);

            List<String> agents = Bills.Select(x => x.AGENT_CODE).Distinct().ToList();
            List<String> brokers = Bills.Select(x => x.BROKER_CODE).Distinct().ToList();
            // ToList never returns null, and Distinct keeps null codes, so with at least one bill
            // both lists have an entry and SalesRep is queued; only an empty bill list skips it.
            if ((agents != null && agents.Count > 0) || (brokers != null && brokers.Count > 0))
            {
                refEntities.Add(EntityType.SalesRep);
            }

            // Only lines with SHIP_QTY above zero count here. For example, rows with quantities 0
            // and 3 give just the second row's SHIP_UOM. The unit-of-measure sets are queued only
            // when at least one such line exists.
            List<String> uoms = Bills.Where(x => x.SHIP_QTY > 0).Select(x => x.SHIP_UOM).Distinct().ToList();
            if (uoms != null && uoms.Count > 0)
            {
                refEntities.Add(EntityType.UnitOfMeasureSet);
            }

            List<String> sites = Bills.Select(x => x.LOC_CODE).Distinct().ToList();
            refNames.Add(EntityType.InventorySite, sites);

            // The same LOC_CODE values feed both the InventorySite names above and this ItemSites
            // check.
            List<String> itemSites = Bills.Select(x => x.LOC_CODE).Distinct().ToList();
            if (itemSites != null && itemSites.Count > 0)
            {
                // ItemSites is queued only when the highest qbXML version reported by the session
                // manager supports an ItemSites query; otherwise the type gets no entry in the
                // map.
                QbXmlVersion version = QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion);
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites, version))
                {
                    refEntities.Add(EntityType.ItemSites);
                }
            }

            // RefThreadCount is passed straight to ParallelOptions, where -1 means no limit and 0
            // or any value below -1 makes Parallel.ForEach throw ArgumentOutOfRangeException.
            int maxDegreeOfParallelism = job.JobContext.RefThreadCount;
            Parallel.ForEach(refEntities, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, entityType =>
            {
                List<String> refs = GenericXmlDataReader.Instance.GetRefNames(entityType);
                // Dictionary is not thread-safe, so each worker adds its result under a lock on
                // the map. The reader call runs outside the lock, so the fetches can overlap.
                lock (refNames) { refNames.Add(entityType, refs); }
            });

            // Reached only after every queued fetch has finished; an exception in any fetch comes
            // out of ForEach as an AggregateException.
            return refNames;
        }

        /// <summary>
        /// Sales receipt version of the same build. It adds classes, customer messages, sales tax,
        /// ship methods, payment methods and templates, and it casts every element to
        /// SalesReceiptEntity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateSRRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<String>> refNames = new Dictionary<EntityType, List<string>>();
            List<SalesReceiptEntity> SRs = priverioEntities.Cast<SalesReceiptEntity>().ToList();
            List<EntityType> refEntities = new List<EntityType>();
            List<String> receiptNumbers = SRs.Select(x => x.DOC_NUMBER).Distinct().ToList();
            refNames.Add(EntityType.SalesReceipt, receiptNumbers);


            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<String> customers = SRs.Select(x => x.CUST).Distinct().ToList();
                refNames.Add(EntityType.Customer, customers);

            }
            else
            {
                refEntities.Add(EntityType.Customer);
            }

            List<String> classesMain = SRs.Select(x => x.LOCATION_CODE).Distinct().ToList();
            List<String> classesSub = SRs.Select(x => x.PROJECT_CODE).Distinct().ToList();
            // Class names come from both location codes and project codes, joined by
            // BuilderUtils.AppendList.
            refNames.Add(EntityType.Class, ImportService.Helper.BuilderUtils.AppendList(classesMain, classesSub));

            
            // Accounts, sales reps and templates are always fetched in full for receipts.
            refEntities.Add(EntityType.Account);

            List<String> customerMessages = SRs.Select(x => x.MESSAGE).Distinct().ToList();
            refNames.Add(EntityType.CustomerMsg, customerMessages);

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<String> items = SRs.Select(x => x.ITEM_NO).Distinct().ToList();
                refNames.Add(EntityType.Item, items);
            }
            else
            {
                refEntities.Add(EntityType.Item);
            }

            // Price levels are fetched only when the import applies customer price levels.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
            {
                refEntities.Add(EntityType.PriceLevel);
            }
            

            // Names for item sales tax are taken from each receipt's SHIPTO_TAX_GROUP.
            List<String> salesTax = SRs.Select(x => x.SHIPTO_TAX_GROUP).Distinct().ToList();
            refNames.Add(EntityType.ItemSalesTax, salesTax);

            refEntities.Add(EntityType.SalesRep);
            // Under EXACT_NAME the TAXABLE_CODE values are matched directly; any other strategy
            // queues the full sales tax code list.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<String> taxCodes = SRs.Select(x => x.TAXABLE_CODE).Distinct().ToList();
                refNames.Add(EntityType.SalesTaxCode, taxCodes);
            }
            else
            {
                refEntities.Add(EntityType.SalesTaxCode);
            }


            List<String> shipMethods = SRs.Select(x => x.VIA).Distinct().ToList();
            refNames.Add(EntityType.ShipMethod, shipMethods);

            refEntities.Add(EntityType.Template);
            

            List<String> uoms = SRs.Where(x => x.SHIP_QTY > 0).Select(x => x.SHIP_UOM).Distinct().ToList();
            if (uoms != null && uoms.Count > 0)
            {
                refEntities.Add(EntityType.UnitOfMeasureSet);
            }

            // Payment method names are read from the receipts' TERMS field.
            List<String> paymentMethod = SRs.Select(x => x.TERMS).Distinct().ToList();
            refNames.Add(EntityType.PaymentMethod, paymentMethod);

            List<String> currencies = SRs.Select(x => x.CUSTOMER_CURRENCY_CODE).Distinct().ToList();
            refNames.Add(EntityType.Currency, currencies);

            List<String> locations = SRs.Select(x => x.SHIP_FROM_LOCATION).Distinct().ToList();
            refNames.Add(EntityType.InventorySite, locations);

            // SHIP_FROM_LOCATION feeds both the InventorySite names and this ItemSites check, in
            // the same way LOC_CODE does for bills.
            List<String> itemSites = SRs.Select(x => x.SHIP_FROM_LOCATION).Distinct().ToList();
            if (itemSites != null && itemSites.Count > 0)
            {
                QbXmlVersion version = QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion);
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites, version))
                {
                    refEntities.Add(EntityType.ItemSites);
                }
            }

            int maxDegreeOfParallelism = job.JobContext.RefThreadCount;
            Parallel.ForEach(refEntities, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, entityType =>
            {
                List<String> refs = GenericXmlDataReader.Instance.GetRefNames(entityType);
                lock (refNames) { refNames.Add(entityType, refs); }
            });

            return refNames;
        }

        /// <summary>
        /// Received-payment version. It casts to ReceivePaymentEntity and always queues accounts,
        /// plus customers when the lookup is not EXACT_NAME.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulatePaymentRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<String>> refNames = new Dictionary<EntityType, List<string>>();
            List<ReceivePaymentEntity> rpEntities = priverioEntities.Cast<ReceivePaymentEntity>().ToList();
            List<EntityType> refEntities = new List<EntityType>();
            List<String> paymentNumbers = rpEntities.Select(x => x.DOC_NUMBER).Distinct().ToList();
            refNames.Add(EntityType.ReceivePayment, paymentNumbers);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<String> customers = rpEntities.Select(x => x.CUST).Distinct().ToList();
                refNames.Add(EntityType.Customer, customers);

            }
            else
            {
                refEntities.Add(EntityType.Customer);
            }
            refEntities.Add(EntityType.Account);


            // Invoice names are drawn from the same DOC_NUMBER field as the payment numbers above.
            List<String> invoices = rpEntities.Select(x => x.DOC_NUMBER).Distinct().ToList();
            refNames.Add(EntityType.Invoice, invoices);

            // Payment method names come from each payment's TERMS_CODE.
            List<String> paymentMethods = rpEntities.Select(x => x.TERMS_CODE).Distinct().ToList();
            refNames.Add(EntityType.PaymentMethod, paymentMethods);

            List<String> currencies = rpEntities.Select(x => x.CUSTOMER_CURRENCY_CODE).Distinct().ToList();
            refNames.Add(EntityType.Currency, currencies);

            int maxDegreeOfParallelism = job.JobContext.RefThreadCount;
            Parallel.ForEach(refEntities, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, entityType =>
            {
                List<String> refs = GenericXmlDataReader.Instance.GetRefNames(entityType);
                lock (refNames) { refNames.Add(entityType, refs); }
            });

            return refNames;
        }

        /// <summary>
        /// Deposit version. It casts to DepositEntity; it always queues accounts, and it queues
        /// customers, vendors and employees only when their lookup is not EXACT_NAME.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateDepositRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<String>> refNames = new Dictionary<EntityType, List<string>>();
            List<DepositEntity> deposits = priverioEntities.Cast<DepositEntity>().ToList();
            List<EntityType> refEntities = new List<EntityType>();

            // Job codes on the deposits serve as the Class names.
            List<String> jobCodes = deposits.Select(x => x.JOB_CODE).Distinct().ToList();
            refNames.Add(EntityType.Class, jobCodes);

            // Load list dependencies
            refEntities.Add(EntityType.Account);

            

            // Under EXACT_NAME this method adds no entry for customers, and the same holds for
            // vendors and employees below.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                refEntities.Add(EntityType.Customer);
            }

            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                refEntities.Add(EntityType.Vendor);
            }

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                refEntities.Add(EntityType.Employee);
            }



            // Payee names are stored under the generic Entity key and are not split into customer,
            // vendor or employee.
            List<String> names = deposits.Select(x => x.PAY_TO_THE_ORDER_OF).Distinct().ToList();
            refNames.Add(EntityType.Entity, names);

            // BANK_TYPE values are stored as payment method names.
            List<String> bankCards = deposits.Select(x => x.BANK_TYPE).Distinct().ToList();
            refNames.Add(EntityType.PaymentMethod, bankCards);

            List<String> currencies = deposits.Select(x => x.CURRENCY_CODE).Distinct().ToList();
            refNames.Add(EntityType.Currency, currencies);

            // Same bounded parallel fetch as in the other methods; the same RefThreadCount limits
            // apply.
            int maxDegreeOfParallelism = job.JobContext.RefThreadCount;
            Parallel.ForEach(refEntities, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, entityType =>
            {
                List<String> refs = GenericXmlDataReader.Instance.GetRefNames(entityType);
                lock (refNames) { refNames.Add(entityType, refs); }
            });

            return refNames;
        }

    }
}
