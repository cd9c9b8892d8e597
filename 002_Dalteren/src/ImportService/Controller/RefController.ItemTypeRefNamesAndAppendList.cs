using System.Collections.Generic;
using System.Linq;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Threading.Tasks;
using Dalteren.Mapping;
using System.Reflection;
using Newtonsoft.Json;

namespace ImportService.Controller
{
    public partial class RefController
    {
        #region Populate PRIVERIO Ref Name
        /// <summary>
        /// Populates PRIVERIO Lookup name dictionaries from an Item Assembly list (e.g. vendor name dictionary,
        /// account name dictionary, unit of measure name dictionary).
        /// </summary>
        /// <param name="job">ImportJob.</param>
        /// <param name="priverioEntities">PRIVERIO Item Assembly list.</param>
        /// <returns>A list of entity name dictionaries.</returns>
        private static Dictionary<EntityType, List<string>> PopulateItemAssemblyRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Keys map to the list of distinct names read from the input records for that kind.
            // Kinds not looked up by exact id are fetched in full instead and get no key here, so
            // callers must treat a missing key as "fetch everything".
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, System.Collections.Generic.List<string>>();

            // Cast throws InvalidCastException if any element is not an ItemAssemblyEntity, so the
            // caller must pass a list of one record type only.
            List<ItemAssemblyEntity> itemAssemblies = priverioEntities.Cast<ItemAssemblyEntity>().ToList();
            List<EntityType> entityTypes = new List<EntityType>();

            // Populate Parent Item Part Number names
            List<string> refItemIds = itemAssemblies.Select(item => item.PartNumber).Distinct().ToList();
            // The parent part numbers are stored under EntityType.Item, so whatever reads this
            // dictionary finds them under the Item key.
            names.Add(EntityType.Item, refItemIds);

            // Populate Customer/Vendor names
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.EXACT_ID)
            {
                // Distinct keeps one null entry if some records have no vendor name, and it
                // compares case-sensitively, so "Acme" and "acme" are both kept.
                List<string> refVendors = itemAssemblies.Select(item => item.VendorName).Distinct().ToList();
                names.Add(EntityType.Vendor, refVendors);
            }
            else
            {
                // Without exact-id lookup the vendor list cannot be narrowed by name, so every
                // vendor is paged in below.
                entityTypes.Add(EntityType.Vendor);
            }

            // Populate Account names
            entityTypes.Add(EntityType.Account);

            // Populate Unit of measure Set names
            entityTypes.Add(EntityType.UnitOfMeasureSet);

            // Populate Tax Code names
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.EXACT_ID)
            {
                List<string> refTaxCodes = itemAssemblies.Select(item => item.SalesTaxCode).Distinct().ToList();
                names.Add(EntityType.SalesTaxCode, refTaxCodes);
            }
            else
            {
                entityTypes.Add(EntityType.SalesTaxCode);
            }

            // Caps the number of concurrent fetches; with four kinds queued, a value of 2 runs at
            // most two fetches at once. ParallelOptions throws if this is zero or below -1, and -1
            // means no limit.
            int degreeMax = job.JobContext.RefThreadCount;
            // Parallel.ForEach blocks until every fetch has finished, so the returned names are
            // produced only after all reference lists are loaded. An exception in any fetch is
            // rethrown here as an AggregateException.
            Parallel.ForEach(entityTypes, new ParallelOptions { MaxDegreeOfParallelism = degreeMax }, entityType =>
            {
                // Only the four kinds added above have a case; any other kind added to entityTypes
                // would be skipped silently.
                switch (entityType)
                {
                    case EntityType.Vendor:
                        // Unlike the other methods in this region, these calls pass the job's data
                        // source path and a trailing true.
                        PaginateAndFetchAll(job, EntityType.Vendor, "", job.JobContext.DataSourcePath, true);
                        break;
                    case EntityType.Account:
                        PaginateAndFetchAll(job, EntityType.Account, "", job.JobContext.DataSourcePath, true);
                        break;
                    case EntityType.UnitOfMeasureSet:
                        PaginateAndFetchAll(job, EntityType.UnitOfMeasureSet, "", job.JobContext.DataSourcePath, true);
                        break;
                    case EntityType.SalesTaxCode:
                        PaginateAndFetchAll(job, EntityType.SalesTaxCode, "", job.JobContext.DataSourcePath, true);
                        break;
                }
            });

            return names;
        }

        /// <summary>
        /// Populates PRIVERIO Lookup name dictionaries from an Item Discount list (e.g. class name dictionary, 
        /// account name dictionary).
        /// </summary>
        /// <param name="job">ImportJob.</param>
        /// <param name="priverioEntities">PRIVERIO Item Discount list.</param>
        /// <returns>A list of entity name dictionaries.</returns>
        private static Dictionary<EntityType, List<string>> PopulateItemDiscountRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, System.Collections.Generic.List<string>>();

            // Every method in this region needs a list of its own entity type only; a mixed list
            // fails the Cast with InvalidCastException.
            List<ItemDiscountEntity> itemDiscounts = priverioEntities.Cast<ItemDiscountEntity>().ToList();

            // Populate class names
            List<string> refClasses = itemDiscounts.Select(item => item.ClassName).Distinct().ToList();
            // Class names are always collected by name, with no lookup-strategy check, so a Class
            // key is always present in the result.
            names.Add(EntityType.Class, refClasses);

            // Populate Account names
            PaginateAndFetchAll(job, EntityType.Account, "", "");

            // Populate Tax Code names
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.EXACT_ID)
            {
                List<string> refTaxCodes = itemDiscounts.Select(item => item.SalesTaxCode).Distinct().ToList();
                names.Add(EntityType.SalesTaxCode, refTaxCodes);
            }
            else
            {
                // This fetch runs synchronously on the calling thread, unlike the parallel fetches
                // in PopulateItemAssemblyRefNames.
                PaginateAndFetchAll(job, EntityType.SalesTaxCode, "", "");
            }
            return names;
        }

        /// <summary>
        /// Populates PRIVERIO Lookup name dictionaries from an IFA list (e.g. class name dictionary, 
        /// account name dictionary).
        /// </summary>
        /// <param name="job">ImportJob.</param>
        /// <param name="priverioEntities">PRIVERIO Item Fixed Asset list.</param>
        /// <returns>A list of entity name dictionaries.</returns>
        private static Dictionary<EntityType, List<string>> PopulateIFARefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, System.Collections.Generic.List<string>>();

            List<ItemFixedAssetEntity> itemIfaEntities = priverioEntities.Cast<ItemFixedAssetEntity>().ToList();

            // Populate class names
            List<string> refClasses = itemIfaEntities.Select(item => item.ClassName).Distinct().ToList();
            names.Add(EntityType.Class, refClasses);

            // Populate Account names
            PaginateAndFetchAll(job, EntityType.Account, "", "");

            return names;
        }

        /// <summary>
        /// Populates PRIVERIO Lookup name dictionaries from an IST list (e.g. class name dictionary, 
        /// sales tax code name dictionary).
        /// </summary>
        /// <param name="job">ImportJob.</param>
        /// <param name="priverioEntities">PRIVERIO Item Sales Tax list.</param>
        /// <returns>A list of entity name dictionaries.</returns>
        private static Dictionary<EntityType, List<string>> PopulateISTRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, System.Collections.Generic.List<string>>();

            List<ItemSalesTaxEntity> itemSalesTaxEntities = priverioEntities.Cast<ItemSalesTaxEntity>().ToList();

            // Populate class names
            List<string> refClasses = itemSalesTaxEntities.Select(item => item.ClassName).Distinct().ToList();
            names.Add(EntityType.Class, refClasses);

            // Populate Tax Code names
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.EXACT_ID)
            {
                List<string> refTaxCodes = itemSalesTaxEntities.Select(item => item.SalesTaxCode).Distinct().ToList();
                names.Add(EntityType.SalesTaxCode, refTaxCodes);
            }
            else
            {
                PaginateAndFetchAll(job, EntityType.SalesTaxCode, "", "");
            }
            return names;
        }

        /// <summary>
        /// Populates PRIVERIO Lookup name dictionaries from an ITG list (e.g. item sales tax name dictionary).
        /// </summary>
        /// <param name="job">ImportJob.</param>
        /// <param name="priverioEntities">PRIVERIO Item Sales Tax Group list.</param>
        /// <returns>A list of entity name dictionaries.</returns>
        private static Dictionary<EntityType, List<string>> PopulateISTGRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, System.Collections.Generic.List<string>>();

            List<ItemSalesTaxGroupEntity> itemSalesTaxGroupEntities = priverioEntities.Cast<ItemSalesTaxGroupEntity>().ToList();

            // Populate Tax Code names
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.EXACT_ID)
            {
                // The item sales tax names are stored under EntityType.ItemSalesTax, while the
                // fallback fetch below loads EntityType.SalesTaxCode, so the two branches fill
                // different kinds.
                List<string> refTaxCodes = itemSalesTaxGroupEntities.Select(item => item.ItemSalesTax).Distinct().ToList();
                names.Add(EntityType.ItemSalesTax, refTaxCodes);
            }
            else
            {
                PaginateAndFetchAll(job, EntityType.SalesTaxCode, "", "");
            }
            return names;
        }

        /// <summary>
        /// Populates PRIVERIO Lookup name dictionaries from an Other Name list.
        /// </summary>
        /// <param name="job">ImportJob.</param>
        /// <param name="priverioEntities">PRIVERIO Other Name list.</param>
        /// <returns>A list of entity name dictionaries.</returns>
        private static Dictionary<EntityType, List<string>> PopulateONRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            // Always returns an empty dictionary; Other Name records contribute no reference
            // names.
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, System.Collections.Generic.List<string>>();

            List<OtherNameEntity> otherNameEntities = priverioEntities.Cast<OtherNameEntity>().ToList();

            return names;
        }

        /// <summary>
        /// Populates PRIVERIO Lookup name dictionaries from an Item Payment list (e.g. class name dictionary, 
        /// payment method name dictionary).
        /// </summary>
        /// <param name="job">ImportJob.</param>
        /// <param name="priverioEntities">PRIVERIO Item Payment list.</param>
        /// <returns>A list of entity name dictionaries.</returns>
        private static Dictionary<EntityType, List<string>> PopulateItemPaymentRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, System.Collections.Generic.List<string>>();

            List<ItemPaymentEntity> itemPaymentEntities = priverioEntities.Cast<ItemPaymentEntity>().ToList();

            // Populate class names
            List<string> refClasses = itemPaymentEntities.Select(entity => entity.ClassName).Distinct().ToList();
            names.Add(EntityType.Class, refClasses);

            // Accounts are always fetched in full here; no account names are taken from the
            // records.
            PaginateAndFetchAll(job, EntityType.Account, "", "");

            // Populate payment method name dictionary
            List<string> refPaymentMethods = itemPaymentEntities.Select(entity => entity.PaymentMethodCode).Distinct().ToList();
            // Payment method codes are always gathered by code, whatever the lookup settings are.
            names.Add(EntityType.PaymentMethod, refPaymentMethods);
            return names;
        }

        /// <summary>
        /// Populates PRIVERIO Lookup name dictionaries from an PriceLevel list (e.g. item name dictionary, 
        /// currency name dictionary).
        /// </summary>
        /// <param name="job">ImportJob.</param>
        /// <param name="priverioEntities">PRIVERIO Price Level list.</param>
        /// <returns>A list of entity name dictionaries.</returns>
        private static Dictionary<EntityType, List<string>> PopulatePriceLevelRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();

            List<PriceLevelEntity> priceLevelEntities = priverioEntities.Cast<PriceLevelEntity>().ToList();

            // Populate item Ids
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_ID ||
                job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> items = priceLevelEntities.Select(pl => pl.PartNumber).Distinct().ToList();
                names.Add(EntityType.Item, items);
            }
            else
            {
                PaginateAndFetchAll(job, EntityType.Item, "", "");
            }

            // Populate currency names
            List<string> currencies = priceLevelEntities.Select(pl => pl.Currency).Distinct().ToList();
            // Currencies are always gathered from the records, so the Currency key is always
            // present even when every value is null.
            names.Add(EntityType.Currency, currencies);
            return names;
        }

        #endregion

        /// <summary>
        /// Append the PRIVERIOGenericEntityDetail lists together with different item type.
        /// </summary>
        public static List<GenericEntityDetail> AppendList(List<GenericEntityDetail> list1, List<GenericEntityDetail> list2, List<GenericEntityDetail> list3
            = null, List<GenericEntityDetail> list4 = null, List<GenericEntityDetail> list5 = null, List<GenericEntityDetail> list6 = null
            , List<GenericEntityDetail> list7 = null, List<GenericEntityDetail> list8 = null, List<GenericEntityDetail> list9 = null
            , List<GenericEntityDetail> list10 = null, List<GenericEntityDetail> list11 = null, List<GenericEntityDetail> list12 = null)
        {
            // The output follows argument order. For example, two entries in list1 and one in
            // list3 give [BUILDING, BUILDING, CLASS]. Null or empty lists add nothing, and if
            // every list is empty the result is an empty list rather than null.
            List<GenericEntityDetail> retList = new List<GenericEntityDetail>();
            if (list1 != null && list1.Count > 0)
            {
                foreach (GenericEntityDetail item in list1)
                {
                    // This overwrites ItemType on the caller's objects in place, not on copies, so
                    // the input lists see the new tag too.
                    item.ItemType = PRIVERIODataType.BUILDING;
                    retList.Add(item);
                }
            }

            if (list2 != null && list2.Count > 0)
            {
                foreach (GenericEntityDetail item in list2)
                {
                    item.ItemType = PRIVERIODataType.CURRENCY;
                    retList.Add(item);
                }
            }

            if (list3 != null && list3.Count > 0)
            {
                foreach (GenericEntityDetail item in list3)
                {
                    item.ItemType = PRIVERIODataType.CLASS;
                    retList.Add(item);
                }
            }

            if (list4 != null && list4.Count > 0)
            {
                foreach (GenericEntityDetail item in list4)
                {
                    item.ItemType = PRIVERIODataType.DEPARTMENT;
                    retList.Add(item);
                }
            }
            if (list5 != null && list5.Count > 0)
            {
                foreach (GenericEntityDetail item in list5)
                {
                    item.ItemType = PRIVERIODataType.EMPLOYEE;
                    retList.Add(item);
                }
            }

            if (list6 != null && list6.Count > 0)
            {
                foreach (GenericEntityDetail item in list6)
                {
                    item.ItemType = PRIVERIODataType.ITEM;
                    retList.Add(item);
                }
            }

            if (list7 != null && list7.Count > 0)
            {
                foreach (GenericEntityDetail item in list7)
                {
                    item.ItemType = PRIVERIODataType.JOB;
                    retList.Add(item);
                }
            }

            if (list8 != null && list8.Count > 0)
            {
                foreach (GenericEntityDetail item in list8)
                {
                    item.ItemType = PRIVERIODataType.PAYMENT_METHOD;
                    retList.Add(item);
                }
            }

            // Lists 9 to 12 are added as they are, with no ItemType assigned, so their entries
            // keep whatever tag they already had.
            if (list9 != null && list9.Count > 0)
                retList.AddRange(list9);

            if (list10 != null && list10.Count > 0)
                retList.AddRange(list10);

            if (list11 != null && list11.Count > 0)
                retList.AddRange(list11);

            if (list12 != null && list12.Count > 0)
                retList.AddRange(list12);

            return retList;
        }
    }
}
