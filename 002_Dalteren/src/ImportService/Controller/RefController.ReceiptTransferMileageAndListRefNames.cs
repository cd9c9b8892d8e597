/*
 * Each method takes one batch of import entities of a single kind and builds a map from a
 * referenced entity type to the distinct names that batch mentions for it. For each reference
 * type, the job's lookup strategies decide between two paths: collect names from the entities into
 * the map, or load every record of that type with PaginateAndFetchAll, using page size 1000 and an
 * empty string. Some methods gather the types to fetch in a list and fetch them concurrently,
 * capped by the job's RefThreadCount; others fetch one at a time inline. The returned map holds
 * only name lists, and no fetch result is read back into it.
 */
using CommonServiceLocator;
using Quartz;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace ImportService.Controller
{
    public partial class RefController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateItemReceiptRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Each key is added once with Add, which throws on a duplicate key, so a new section
            // must use a reference type not already in the map.
            var result = new Dictionary<EntityType, List<string>>();
            // Cast throws InvalidCastException as ToList enumerates if any element is not an
            // ItemReceiptEntity, so the caller must pass a batch of one kind only.
            var itemReceipts = priverioEntities.Cast<ItemReceiptEntity>().ToList();

            // Collects the reference types that get a full paged fetch instead of a name list, so
            // that they can all be fetched in parallel at the end.
            List<EntityType> pageFetchRefs = new List<EntityType>();
            #region Item receipt class ref names

            // Distinct uses default string equality, so "Acme" and "acme" stay separate entries,
            // and all null values collapse into one null entry.
            var receiptRefs = itemReceipts.Select(e => e.ClassName).Distinct().ToList();
            result.Add(EntityType.ItemReceipt, receiptRefs);

            #endregion


            #region Vendor ref names

            // For vendors only FULLY_QUALIFIED collects names, while customers and items also
            // accept EXACT_NAME; any other vendor strategy falls through to a full fetch.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED)
            {
                var vendorRefs = itemReceipts.Select(e => e.VendorName).Distinct().ToList();
                result.Add(EntityType.Vendor, vendorRefs);
            }
            else
            {
                pageFetchRefs.Add(EntityType.Vendor);
            }

            #endregion


            #region Customer ref names

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var customerRefs = itemReceipts.Select(e => e.CustomerName).Distinct().ToList();
                // Each source is de-duplicated on its own before appending, so a name in both
                // lists appears twice: CustomerName {A, A, B} plus ItemCustomerName {B, C} gives
                // [A, B, B, C].
                customerRefs.AddRange(itemReceipts.Select(e => e.ItemCustomerName).Distinct().ToList());
                result.Add(EntityType.Customer, customerRefs);
            }
            else
            {
                pageFetchRefs.Add(EntityType.Customer);
            }

            #endregion

            // Accounts, sales reps and unit-of-measure sets are always fetched in full, whatever
            // the lookup settings say.
            pageFetchRefs.Add(EntityType.Account);
            pageFetchRefs.Add(EntityType.SalesRep);
            pageFetchRefs.Add(EntityType.UnitOfMeasureSet);

            #region Item ref names

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var itemsRefs = itemReceipts.Select(e => e.ItemItem_Name).Distinct().ToList();
                result.Add(EntityType.Item, itemsRefs);
            }
            else
            {
                pageFetchRefs.Add(EntityType.Item);
            }

            #endregion

            #region Currency ref names
            // Currency names are always collected, whatever the lookup settings are.
            var currencyRefs = itemReceipts.Select(e => e.CurrencyName).Distinct().ToList();
            result.Add(EntityType.Currency, currencyRefs);
            #endregion


            //Populate all required ref types via pagination fetch
            int threadNumber = job.JobContext.RefThreadCount;

            // Parallel.ForEach blocks until every fetch finishes and does nothing when the list is
            // empty. A RefThreadCount of 0 or below -1 throws ArgumentOutOfRangeException, and
            // exceptions from the fetches come back wrapped in an AggregateException.
            Parallel.ForEach(pageFetchRefs, new ParallelOptions { MaxDegreeOfParallelism = threadNumber },
            (eachRef) =>
            {
                PaginateAndFetchAll(job, eachRef, 1000, "");
            });

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateTransferRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            // The cast throws if any element is not a TransferEntity.
            var transfers = priverioEntities.Cast<TransferEntity>().ToList();

            #region Transfer class ref names
            var transferRefs = transfers.Select(e => e.ClassName).Distinct().ToList();
            result.Add(EntityType.Transfer, transferRefs);
            #endregion

            // Account is loaded in full on every call, with no strategy check, before the class
            // names are gathered.
            PaginateAndFetchAll(job, EntityType.Account, 1000, "");

            #region Account class ref names
            // Built from the same ClassName property as the Transfer list above, so the Transfer
            // and Class entries hold equal contents in separate lists.
            var accountClassRefs = transfers.Select(e => e.ClassName).Distinct().ToList();
            result.Add(EntityType.Class, accountClassRefs);
            #endregion

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateVMRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            // The cast throws if any element is not a VehicleMilegeEntity.
            var vms = priverioEntities.Cast<VehicleMilegeEntity>().ToList();

            // Customer and Item are added here only when their lookup strategy needs a full fetch.
            // If both collect names, the list stays empty and no fetch runs.
            List<EntityType> remainingRefs = new List<EntityType>();
            #region Vehicle Mileage ref names

            var vmRefs = vms.Select(e => e.VehicleMileageName).Distinct().ToList();
            result.Add(EntityType.VehicleMileage, vmRefs);

            #endregion

            #region Vehicle ref names

            var vehicleRefs = vms.Select(e => e.VehicleName).Distinct().ToList();
            result.Add(EntityType.Vehicle, vehicleRefs);

            #endregion


            #region Customer ref names

            // FULLY_QUALIFIED or EXACT_NAME collects names; any other customer strategy defers to
            // the parallel fetch.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var customerRefs = vms.Select(e => e.CustomerName).Distinct().ToList();
                result.Add(EntityType.Customer, customerRefs);
            }
            else
            {
                remainingRefs.Add(EntityType.Customer);
            }

            #endregion

            #region Item ref names

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var itemsRefs = vms.Select(e => e.ItemItem_Name).Distinct().ToList();
                result.Add(EntityType.Item, itemsRefs);
            }
            else
            {
                remainingRefs.Add(EntityType.Item);
            }

            #endregion

            #region Account class ref names
            // Class names come from the entity's ClassName and are stored under EntityType.Class.
            var accountClassRefs = vms.Select(e => e.ClassName).Distinct().ToList();
            result.Add(EntityType.Class, accountClassRefs);
            #endregion


            //Populate all required ref types via pagination fetch
            int threadNumber = job.JobContext.RefThreadCount;

            // Uses the same bounded parallel fetch as the item receipt path, so the same
            // RefThreadCount range rule applies.
            Parallel.ForEach(remainingRefs, new ParallelOptions { MaxDegreeOfParallelism = threadNumber },
            (eachRef) =>
            {
                PaginateAndFetchAll(job, eachRef, 1000, "");
            });

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateCustomerRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            // The cast throws if any element is not a CustomerEntity.
            var customers = priverioEntities.Cast<CustomerEntity>().ToList();

            #region Customer ref names

            // Unlike the other methods, this one runs the customer fetch inline on the calling
            // thread. When that happens, the map gets no Customer key.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var customerRefs = customers.Select(e => e.Customer_Name).Distinct().ToList();
                result.Add(EntityType.Customer, customerRefs);
            }
            else
            {
                PaginateAndFetchAll(job, EntityType.Customer, 1000, "");
            }

            #endregion


            #region Class ref names
            var classRefs = customers.Select(e => e.Customer_ClassName).Distinct().ToList();
            result.Add(EntityType.Class, classRefs);
            #endregion

            #region Sales tax item ref names
            var salestaxItems = customers.Select(e => e.Customer_DefaultSalesTaxItemName).Distinct().ToList();
            result.Add(EntityType.ItemSalesTax, salestaxItems);
            #endregion

            #region Sales rep ref names
            // Sales reps are always loaded in full and sequentially, so this call adds to the
            // method's running time.
            PaginateAndFetchAll(job, EntityType.SalesRep, 1000, "");
            #endregion

            #region Sales tax code ref names



            // Only FULLY_QUALIFIED collects tax code names. Every other strategy triggers another
            // sequential full fetch, so one call can run up to three fetches in a row.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED)
            {
                var salestaxcodes = customers.Select(e => e.Customer_SalesTaxCodeName).Distinct().ToList();
                result.Add(EntityType.SalesTaxCode, salestaxcodes);
            }
            else
            {
                PaginateAndFetchAll(job, EntityType.SalesTaxCode, 1000, "");
            }
            #endregion



            #region Payment method ref names
            var paymentMethodRefs = customers.Select(e => e.Customer_PaymentMethodName).Distinct().ToList();
            result.Add(EntityType.PaymentMethod, paymentMethodRefs);
            #endregion

            #region Job type ref names
            var jobTypes = customers.Select(e => e.Customer_JobTypeName).Distinct().ToList();
            result.Add(EntityType.JobType, jobTypes);
            #endregion

            #region Terms ref names
            var termRefs = customers.Select(e => e.Customer_TermsName).Distinct().ToList();
            result.Add(EntityType.Terms, termRefs);
            #endregion


            #region Currency ref names
            // The currency key is filled from currency codes, not display names.
            var currencyRefs = customers.Select(e => e.Customer_Currency_CurrencyCode).Distinct().ToList();
            result.Add(EntityType.Currency, currencyRefs);
            #endregion

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateItemRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            // The cast throws if any element is not an ItemEntity.
            var items = priverioEntities.Cast<ItemEntity>().ToList();

            // Vendor and SalesTaxCode are added only when their strategy is not FULLY_QUALIFIED,
            // so this list holds two to four types.
            List<EntityType> remainingRefs = new List<EntityType>();
            #region Class ref names
            var classRefs = items.Select(e => e.Item_ClassName).Distinct().ToList();
            result.Add(EntityType.Class, classRefs);
            #endregion

            #region Vendor ref names

            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED)
            {
                var vendorRefs = items.Select(e => e.Item_Vendor_Name).Distinct().ToList();
                result.Add(EntityType.Vendor, vendorRefs);
            }
            else
            {
                remainingRefs.Add(EntityType.Vendor);
            }

            #endregion

            // Account and unit-of-measure sets are always fetched for items, whatever the
            // strategy.
            remainingRefs.Add(EntityType.Account);

            remainingRefs.Add(EntityType.UnitOfMeasureSet);

            #region Tax codes ref names

            // Only FULLY_QUALIFIED collects tax code names here, the same rule the customer path
            // uses.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.FULLY_QUALIFIED)
            {
                var taxCodes = items.Select(e => e.Item_SalesTaxCode_Name).Distinct().ToList();
                result.Add(EntityType.SalesTaxCode, taxCodes);
            }
            else
            {
                remainingRefs.Add(EntityType.SalesTaxCode);
            }

            #endregion


            //Populate all required ref types via pagination fetch
            int threadNumber = job.JobContext.RefThreadCount;

            // Uses the same bounded parallel fetch as the other methods; the empty-list and
            // RefThreadCount rules apply here too.
            Parallel.ForEach(remainingRefs, new ParallelOptions { MaxDegreeOfParallelism = threadNumber },
            (eachRef) =>
            {
                PaginateAndFetchAll(job, eachRef, 1000, "");
            });


            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateClassRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            // The cast still checks every element, so a mixed batch throws even though the map
            // returned is always empty.
            var classes = priverioEntities.Cast<ClassEntity>().ToList();

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateAccountRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            // The cast throws if any element is not an AccountEntity.
            var accounts = priverioEntities.Cast<AccountEntity>().ToList();

            // Here EXACT_NAME is the only strategy that collects names, and the names are the
            // accounts' parent accounts. Every other strategy, FULLY_QUALIFIED included, loads all
            // accounts.
            if (job.JobContext.ImportSetting.AccountLookUpStartegy == LookUpStrategy.EXACT_NAME)
            {
                var parentAccountRefs = accounts.Select(e => e.Account_ParentName).Distinct().ToList();
                result.Add(EntityType.Account, parentAccountRefs);
            }
            else
            {
                PaginateAndFetchAll(job, EntityType.Account, 1000, "");
            }

            #region Currency ref names
            // Currency codes are collected whichever account branch ran.
            var currencyRefs = accounts.Select(e => e.Account_Currency_CurrencyCode).Distinct().ToList();
            result.Add(EntityType.Currency, currencyRefs);
            #endregion

            return result;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateEmployeeRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            // The cast throws if any element is not an EmployeeEntity.
            var employees = priverioEntities.Cast<EmployeeEntity>().ToList();

            // Every employee is loaded in full. The returned value is assigned but never read, so
            // the method always returns an empty map.
            var postResult = PaginateAndFetchAll(job, EntityType.Employee, 1000, "");


            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateVendorRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var result = new Dictionary<EntityType, List<string>>();
            // The cast throws if any element is not a VendorEntity.
            var vendors = priverioEntities.Cast<VendorEntity>().ToList();

            #region Class ref names
            // The vendor path checks no lookup strategy and runs no fetch: every reference type
            // gets a name list.
            var classRefs = vendors.Select(e => e.Vendor_ClassName).Distinct().ToList();
            result.Add(EntityType.Class, classRefs);
            #endregion

            #region Vendor type ref names
            var vendorTypeRefs = vendors.Select(e => e.Vendor_VendorType_Name).Distinct().ToList();
            result.Add(EntityType.VendorType, vendorTypeRefs);
            #endregion

            #region Terms ref names
            var termRefs = vendors.Select(e => e.Vendor_TermName).Distinct().ToList();
            result.Add(EntityType.Terms, termRefs);
            #endregion

            #region Currency ref names
            // Currency is keyed by currency code, as in the customer and account paths.
            var currencyRefs = vendors.Select(e => e.Vendor_Currency_CurrencyCode).Distinct().ToList();
            result.Add(EntityType.Currency, currencyRefs);
            #endregion

            return result;
        }
    }
}
