/*
 * Collects, for batches of credit card charges, credit card credits and credit memos, the distinct
 * reference names that the imported records point to, keyed by EntityType, and starts background
 * refreshes for related entity types. Each method casts the batch to its concrete entity class. It
 * fills a dictionary with names read straight from the records and builds a separate list of types
 * to refresh, chosen by the job's lookup strategies and settings. It then walks that list with
 * Parallel.ForEach, bounded by the job's RefThreadCount, and starts one Task.Run call to
 * RefreshRelatedEntity per type, passing the shared dictionary and job. The dictionary is returned
 * once every task has been started, without waiting for the tasks to finish.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using ImportService.Helper;
using System.Runtime.CompilerServices;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// Builds the reference-name map for a batch of credit card charges and schedules
        /// refreshes. Every element of priverioEntities must be a CreditCardChargeEntity, since
        /// Cast throws InvalidCastException at the first element that is not. Names gathered here
        /// come straight from the records; types that need a lookup go into lstType and are handed
        /// to RefreshRelatedEntity instead. NoInlining stops the JIT from inlining this method into
        /// its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateCcChargeRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Shared by every refresh task started below and returned to the caller. Each key is
            // added once, because Dictionary.Add throws ArgumentException on a repeated key.
            Dictionary<EntityType, List<string>> dict = new Dictionary<EntityType, List<string>>();
            List<CreditCardChargeEntity> ccChargeList = priverioEntities.Cast<CreditCardChargeEntity>().ToList();
            // Types to refresh rather than read from the records. The order of the adds does not
            // fix the order of work, which Parallel.ForEach decides.
            List<EntityType> lstType = new List<EntityType>();

            // The charges' card account refs are stored under the CreditCardCharge key, not under
            // Account. Distinct keeps one null if some records have no account ref.
            List<string> lstAccountRef = ccChargeList.Select(a => a.CreditCardAccountRef).Distinct().ToList();
            dict.Add(EntityType.CreditCardCharge, lstAccountRef);

            // Under NONE or EXACT_NAME the customer names are taken from the records as they are.
            // Any other strategy sends Customer to the refresh list and leaves no Customer key in
            // the map.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> lstCustomer = ccChargeList.Select(a => a.RefName_Customer).Distinct().ToList();
                // Each source is deduplicated on its own, so a name used both as customer and as
                // bill-to appears twice: customers [A, B] and bill-to [A] give [A, B, A].
                lstCustomer.AddRange(ccChargeList.Select(a => a.RefName_BillToAddress).Distinct().ToList());
                dict.Add(EntityType.Customer, lstCustomer);
            }
            else
            {
                lstType.Add(EntityType.Customer);
            }
            // Vendor and Employee get no name list in the map; each is scheduled for refresh only
            // when its strategy is anything other than NONE.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
            {
                lstType.Add(EntityType.Vendor);
            }
            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
            {
                lstType.Add(EntityType.Employee);
            }

            // Item names always come from the line items in this method, whatever the item lookup
            // strategy is.
            List<string> lstItem = ccChargeList.Select(a => a.LineItem_Item).Distinct().ToList();
            dict.Add(EntityType.Item, lstItem);

            // The service employee name on each line is stored under the Entity key.
            List<string> lstEntity = ccChargeList.Select(a => a.LineItem_Service_Employee).Distinct().ToList();
            dict.Add(EntityType.Entity, lstEntity);
            // Account and SalesRep are refreshed on every call, whatever the records contain.
            lstType.Add(EntityType.Account);
            lstType.Add(EntityType.SalesRep);

            // Nulls are filtered out before Distinct, so only records that carry a unit of measure
            // set ref can add UnitOfMeasureSet. A batch with none skips that refresh.
            List<string> lstUnitOfMeasureSetRef = ccChargeList.Where(a => a.UnitOfMeasureSetRef != null).Select(a => a.UnitOfMeasureSetRef).Distinct().ToList();
            if (lstUnitOfMeasureSetRef != null && lstUnitOfMeasureSetRef.Count > 0)
            {
                lstType.Add(EntityType.UnitOfMeasureSet);
            }

            List<string> lstCurr = ccChargeList.Select(a => a.CurrencyRef).Distinct().ToList();
            dict.Add(EntityType.Currency, lstCurr);

            List<string> lstClass = ccChargeList.Select(a => a.LineItem_Class).Distinct().ToList();
            // Line-level and header class refs are merged into one Class list that is deduplicated
            // per source only, so a class used in both places appears twice.
            lstClass.AddRange(ccChargeList.Select(a => a.ClassRef).Distinct().ToList());
            dict.Add(EntityType.Class, lstClass);

            List<string> lstInvSite = ccChargeList.Select(a => a.InventorySite).Distinct().ToList();
            dict.Add(EntityType.InventorySite, lstInvSite);

            // Nulls are not filtered here, so the list has at least one element, possibly a lone
            // null, whenever the batch is non-empty.
            List<string> lstInvSiteRefName = ccChargeList.Select(a => a.InventorySiteRef).Distinct().ToList();

            // ItemSites is scheduled only if QbXmlSupport reports that query as supported at the
            // version GetMaxVersion derives from the session manager's MaxVersion.
            if (lstInvSiteRefName?.Count > 0 && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion)))
            {
                lstType.Add(EntityType.ItemSites);
            }

            // RefThreadCount bounds how many loop bodies run at once. Parallel.ForEach rejects 0
            // with ArgumentOutOfRangeException, and -1 removes the limit.
            int threadCount = job.JobContext.RefThreadCount;
            // Each body only starts a Task.Run and returns. The thread limit therefore paces the
            // dispatch, not the refreshes, which run on the thread pool at the same time and share
            // dict and job.
            Parallel.ForEach(lstType, new ParallelOptions() { MaxDegreeOfParallelism = threadCount }, (entityTypeEnum) =>
            {
                switch (entityTypeEnum)
                {
                    case EntityType.Customer:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Customer, dict, job));
                        break;
                    case EntityType.Vendor:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Vendor, dict, job));
                        break;
                    case EntityType.Employee:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Employee, dict, job));
                        break;
                    case EntityType.Item:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Item, dict, job));
                        break;
                    case EntityType.Entity:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Entity, dict, job));
                        break;
                    case EntityType.Account:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Account, dict, job));
                        break;
                    case EntityType.SalesRep:
                        Task.Run(() => RefreshRelatedEntity(EntityType.SalesRep, dict, job));
                        break;
                    case EntityType.UnitOfMeasureSet:
                        Task.Run(() => RefreshRelatedEntity(EntityType.UnitOfMeasureSet, dict, job));
                        break;
                    case EntityType.Currency:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Currency, dict, job));
                        break;
                    case EntityType.Class:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Class, dict, job));
                        break;
                    case EntityType.InventorySite:
                        Task.Run(() => RefreshRelatedEntity(EntityType.InventorySite, dict, job));
                        break;
                    case EntityType.ItemSites:
                        Task.Run(() => RefreshRelatedEntity(EntityType.ItemSites, dict, job));
                        break;

                }
            });
            // The started tasks are not awaited, so the map can be returned while refreshes are
            // still running.
            return dict;
        }

        /// <summary>
        /// Same procedure as the charge path, applied to credit card credits; every element must be
        /// a CreditCardCreditEntity, or Cast throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateCcCreditRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> dict = new Dictionary<EntityType, List<string>>();
            List<CreditCardCreditEntity> ccCreditList = priverioEntities.Cast<CreditCardCreditEntity>().ToList();
            List<EntityType> lstType = new List<EntityType>();

            List<string> lstAccountRef = ccCreditList.Select(a => a.CreditCardAccountRef).Distinct().ToList();
            // The credits' card account refs are stored under the CreditCardCredit key.
            dict.Add(EntityType.CreditCardCredit, lstAccountRef);

            // NONE or EXACT_NAME reads customer and bill-to names from the records. Other
            // strategies schedule a Customer refresh and add no Customer key.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> lstCustomer = ccCreditList.Select(a => a.RefName_Customer).Distinct().ToList();
                // Deduplicated per source, so a name found in both sources is listed twice.
                lstCustomer.AddRange(ccCreditList.Select(a => a.RefName_BillToAddress).Distinct().ToList());
                dict.Add(EntityType.Customer, lstCustomer);
            }
            else
            {
                lstType.Add(EntityType.Customer);
            }
            // Vendor and Employee are scheduled only when their strategy is not NONE, and get no
            // names in the map.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
            {
                lstType.Add(EntityType.Vendor);
            }
            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
            {
                lstType.Add(EntityType.Employee);
            }

            List<string> lstItem = ccCreditList.Select(a => a.LineItem_Item).Distinct().ToList();
            dict.Add(EntityType.Item, lstItem);

            List<string> lstEntity = ccCreditList.Select(a => a.LineItem_Service_Employee).Distinct().ToList();
            dict.Add(EntityType.Entity, lstEntity);
            // Account, SalesRep and UnitOfMeasureSet are scheduled on every call here.
            // UnitOfMeasureSet is not checked against the records' set refs, as it is in the
            // charge path.
            lstType.Add(EntityType.Account);
            lstType.Add(EntityType.SalesRep);
            lstType.Add(EntityType.UnitOfMeasureSet);

            List<string> lstCurr = ccCreditList.Select(a => a.CurrencyRef).Distinct().ToList();
            dict.Add(EntityType.Currency, lstCurr);

            List<string> lstClass = ccCreditList.Select(a => a.LineItem_Class).Distinct().ToList();
            // Header class refs are appended after the line-level ones, with no deduplication
            // across the two sources.
            lstClass.AddRange(ccCreditList.Select(a => a.ClassRef).Distinct().ToList());
            dict.Add(EntityType.Class, lstClass);

            List<string> lstInvSite = ccCreditList.Select(a => a.InventorySite).Distinct().ToList();
            dict.Add(EntityType.InventorySite, lstInvSite);

            // Nulls are kept, so this count is positive for any non-empty batch, and the decision
            // below rests on the version check.
            List<string> lstInvSiteRefName = ccCreditList.Select(a => a.InventorySiteRef).Distinct().ToList();

            // ItemSites is added only when QbXmlSupport reports the query as supported at the
            // session's derived max version.
            if (lstInvSiteRefName?.Count > 0 && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion)))
            {
                lstType.Add(EntityType.ItemSites);
            }

            // MaxDegreeOfParallelism must be -1 or positive, or Parallel.ForEach throws.
            int threadCount = job.JobContext.RefThreadCount;
            // Each body only starts a thread-pool task and returns, so refreshes can overlap
            // beyond threadCount and all share dict and job.
            Parallel.ForEach(lstType, new ParallelOptions() { MaxDegreeOfParallelism = threadCount }, (entityTypeEnum) =>
            {
                switch (entityTypeEnum)
                {
                    case EntityType.Customer:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Customer, dict, job));
                        break;
                    case EntityType.Vendor:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Vendor, dict, job));
                        break;
                    case EntityType.Employee:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Employee, dict, job));
                        break;
                    case EntityType.Item:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Item, dict, job));
                        break;
                    case EntityType.Entity:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Entity, dict, job));
                        break;
                    case EntityType.Account:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Account, dict, job));
                        break;
                    case EntityType.SalesRep:
                        Task.Run(() => RefreshRelatedEntity(EntityType.SalesRep, dict, job));
                        break;
                    case EntityType.UnitOfMeasureSet:
                        Task.Run(() => RefreshRelatedEntity(EntityType.UnitOfMeasureSet, dict, job));
                        break;
                    case EntityType.Currency:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Currency, dict, job));
                        break;
                    case EntityType.Class:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Class, dict, job));
                        break;
                    case EntityType.InventorySite:
                        Task.Run(() => RefreshRelatedEntity(EntityType.InventorySite, dict, job));
                        break;
                    case EntityType.ItemSites:
                        Task.Run(() => RefreshRelatedEntity(EntityType.ItemSites, dict, job));
                        break;
                }
            });
            // The refresh tasks are not awaited, so they may still be running when the map is
            // returned.
            return dict;
        }

        /// <summary>
        /// Builds the map for credit memos; every element must be a CreditMemoEntity. Besides
        /// customers and classes, it also handles items by lookup strategy, customer messages, item
        /// and header tax codes, ship methods, terms, templates, price levels and sites.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateCreditMemoRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> dict = new Dictionary<EntityType, List<string>>();
            List<CreditMemoEntity> memoList = priverioEntities.Cast<CreditMemoEntity>().ToList();

            List<EntityType> lstType = new List<EntityType>();

            List<string> lstAccountRef = memoList.Select(a => a.CreditMemoAccountRef).Distinct().ToList();
            // Memo account refs are stored under the CreditMemo key.
            dict.Add(EntityType.CreditMemo, lstAccountRef);

            // Customers come only from the line items here, and no bill-to names are added.
            // Strategies other than NONE and EXACT_NAME schedule a refresh instead.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> lstCustomer = memoList.Select(a => a.LineItem_Customer).Distinct().ToList();
                dict.Add(EntityType.Customer, lstCustomer);
            }
            else
            {
                lstType.Add(EntityType.Customer);
            }

            List<string> lstLineClass = memoList.Select(a => a.LineItem_Class).Distinct().ToList();
            List<string> lstHeaderClass = memoList.Select(a => a.ClassRef).Distinct().ToList();

            // Line and header class lists are joined by BuilderUtils.AppendList before being
            // stored under Class.
            dict.Add(EntityType.Class, BuilderUtils.AppendList(lstLineClass, lstHeaderClass));
            lstType.Add(EntityType.Account);

            List<string> lstCustomerMsg = memoList.Select(a => a.CustomerMessageRef).Distinct().ToList();
            dict.Add(EntityType.CustomerMsg, lstCustomerMsg);

            // Items follow the same rule as customers: NONE or EXACT_NAME reads names from the
            // lines, while other strategies schedule an Item refresh and leave no Item key.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.NONE || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> lstItem = memoList.Select(a => a.LineItem_Item).Distinct().ToList();
                dict.Add(EntityType.Item, lstItem);
            }
            else
            {
                lstType.Add(EntityType.Item);
            }

            // PriceLevel is refreshed only when the import applies customer price levels.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
            {
                lstType.Add(EntityType.PriceLevel);
            }

            // Per-line tax codes are stored under ItemSalesTax, apart from the header tax code
            // handled below.
            List<string> lstItemSalesTaxCode = memoList.Select(a => a.LineItem_Item_TaxCode).Distinct().ToList();
            dict.Add(EntityType.ItemSalesTax, lstItemSalesTaxCode);

            lstType.Add(EntityType.SalesRep);

            // Only NONE reads header tax codes from the records. Unlike customers and items,
            // EXACT_NAME here schedules a SalesTaxCode refresh.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.NONE)
            {
                List<string> lstSalesTaxCode = memoList.Select(a => a.TaxCodeRef).Distinct().ToList();
                dict.Add(EntityType.SalesTaxCode, lstSalesTaxCode);
            }
            else
            {
                lstType.Add(EntityType.SalesTaxCode);
            }

            List<string> lstShipMethodRef = memoList.Select(a => a.ShipMethodRef).Distinct().ToList();
            dict.Add(EntityType.ShipMethod, lstShipMethodRef);
            // Template, like Account and SalesRep, is scheduled on every call.
            lstType.Add(EntityType.Template);

            // Nulls are filtered out, so UnitOfMeasureSet is refreshed only when at least one memo
            // names a set.
            List<string> lstUnitOfMeasureSetRef = memoList.Where(a => a.UnitOfMeasureSetRef != null).Select(a => a.UnitOfMeasureSetRef).Distinct().ToList();
            if (lstUnitOfMeasureSetRef != null && lstUnitOfMeasureSetRef.Count > 0)
            {
                lstType.Add(EntityType.UnitOfMeasureSet);
            }

            List<string> lstTermsRef = memoList.Select(a => a.TermsRef).Distinct().ToList();
            dict.Add(EntityType.Terms, lstTermsRef);

            List<string> lstInvSite = memoList.Select(a => a.InventorySite).Distinct().ToList();
            dict.Add(EntityType.InventorySite, lstInvSite);

            // Nulls are kept, so any non-empty batch passes the count test and ItemSites depends
            // on the version check alone.
            List<string> lstInvSiteRefName = memoList.Select(a => a.InventorySiteRef).Distinct().ToList();

            if (lstInvSiteRefName?.Count > 0 && QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion)))
            {
                lstType.Add(EntityType.ItemSites);
            }


            // Bounds only how many loop bodies start tasks at once; each body returns as soon as
            // its Task.Run is queued.
            int threadCount = job.JobContext.RefThreadCount;
            Parallel.ForEach(lstType, new ParallelOptions() { MaxDegreeOfParallelism = threadCount }, (entityTypeEnum) =>
            {
                switch (entityTypeEnum)
                {
                    case EntityType.Customer:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Customer, dict, job));
                        break;
                    case EntityType.Item:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Item, dict, job));
                        break;
                    case EntityType.Account:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Account, dict, job));
                        break;
                    case EntityType.SalesRep:
                        Task.Run(() => RefreshRelatedEntity(EntityType.SalesRep, dict, job));
                        break;
                    case EntityType.UnitOfMeasureSet:
                        Task.Run(() => RefreshRelatedEntity(EntityType.UnitOfMeasureSet, dict, job));
                        break;
                    case EntityType.SalesTaxCode:
                        Task.Run(() => RefreshRelatedEntity(EntityType.SalesTaxCode, dict, job));
                        break;
                    case EntityType.ShipMethod:
                        Task.Run(() => RefreshRelatedEntity(EntityType.ShipMethod, dict, job));
                        break;
                    case EntityType.Template:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Template, dict, job));
                        break;
                    case EntityType.CustomerType:
                        Task.Run(() => RefreshRelatedEntity(EntityType.CustomerType, dict, job));
                        break;
                    case EntityType.Terms:
                        Task.Run(() => RefreshRelatedEntity(EntityType.Terms, dict, job));
                        break;
                    case EntityType.PriceLevel:
                        Task.Run(() => RefreshRelatedEntity(EntityType.PriceLevel, dict, job));
                        break;
                    case EntityType.InventorySite:
                        Task.Run(() => RefreshRelatedEntity(EntityType.InventorySite, dict, job));
                        break;

                    case EntityType.ItemSites:
                        Task.Run(() => RefreshRelatedEntity(EntityType.ItemSites, dict, job));
                        break;
                }
            });
            // The map is returned without waiting for the queued refreshes.
            return dict;
        }
    }
}
