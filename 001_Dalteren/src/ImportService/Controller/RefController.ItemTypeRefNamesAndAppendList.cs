/*
 * Builds, for each kind of imported item record, a dictionary from a referenced EntityType to the
 * distinct names those records use for it, which AppendList below does not use. For a reference
 * type whose lookup strategy in the job's import settings is not NONE, the method calls
 * PaginateAndFetchAll for that type instead, and the type gets no entry in the dictionary. Each
 * Populate method takes the job and the records, casts the records to one entity type, and returns
 * its dictionary. AppendList joins up to twelve GenericEntityDetail lists into one and stamps the
 * first eight with a fixed ItemType by argument position.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ImportService.Controller
{
    public partial class RefController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateItemAssemblyRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();
            // Cast throws InvalidCastException if any record is not an ItemAssemblyEntity. ToList
            // runs the cast once so the later queries reuse the typed list.
            List<ItemAssemblyEntity> itemAssemblies = priverioEntities.Cast<ItemAssemblyEntity>().ToList<ItemAssemblyEntity>();
            // Collects the reference types to call PaginateAndFetchAll for. Depending on the two
            // strategy checks it ends with 2 to 4 entries, and Account and UnitOfMeasureSet are
            // always among them.
            List<EntityType> entityTypes = new List<EntityType>();
            // Distinct uses the default case-sensitive string comparison, so "Retail", "retail",
            // "Retail" yields two names. A null Class is kept as one entry.
            List<string> refClasses = (
                from priverioEntity in itemAssemblies
                select priverioEntity.Class).Distinct<string>().ToList<string>();
            // Class names are always collected, since no lookup strategy is checked for them. Each
            // key is added at most once per method, so Dictionary.Add never meets a duplicate key
            // here.
            names.Add(EntityType.Class, refClasses);
            // With lookup NONE the vendor names are returned to the caller. Any other strategy
            // moves Vendor into the fetch list, so the dictionary then has no Vendor key.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.NONE)
            {
                List<string> refVendors = (
                    from priverioEntity in itemAssemblies
                    select priverioEntity.PrefVendor).Distinct<string>().ToList<string>();
                names.Add(EntityType.Vendor, refVendors);
            }
            else
            {
                entityTypes.Add(EntityType.Vendor);
            }
            entityTypes.Add(EntityType.Account);
            entityTypes.Add(EntityType.UnitOfMeasureSet);
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.NONE)
            {
                List<string> refTaxCodes = (
                    from priverioEntity in itemAssemblies
                    select priverioEntity.SalesTax).Distinct<string>().ToList<string>();
                names.Add(EntityType.SalesTaxCode, refTaxCodes);
            }
            else
            {
                entityTypes.Add(EntityType.SalesTaxCode);
            }
            // The fetches run at the same time, up to refThreadCount at once. A value of 0 makes
            // Parallel.ForEach throw ArgumentOutOfRangeException, and -1 removes the limit.
            var refThreadCount = job.JobContext.RefThreadCount;
            // Parallel.ForEach returns only after every entity type has been processed, so all
            // calls have finished before names is returned. An exception in any call surfaces as
            // an AggregateException.
            Parallel.ForEach<EntityType>(entityTypes, new ParallelOptions()
            {
                MaxDegreeOfParallelism = refThreadCount
            }, entityType =>
            {
                PaginateAndFetchAll(job, entityType);
            });
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateItemDiscountRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();
            List<ItemDiscountEntity> itemDiscounts = priverioEntities.Cast<ItemDiscountEntity>().ToList<ItemDiscountEntity>();
            List<string> refClasses = (
                from priverioEntity in itemDiscounts
                select priverioEntity.Class).Distinct<string>().ToList<string>();
            names.Add(EntityType.Class, refClasses);
            // Unlike the assembly path, these PaginateAndFetchAll calls run one after another on
            // the calling thread. Account is always called here, whatever the settings.
            RefController.PaginateAndFetchAll(job, EntityType.Account);
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.NONE)
            {
                // Tax code names come from each discount's SalesTax field.
                List<string> refTaxCodes = (
                    from priverioEntity in itemDiscounts
                    select priverioEntity.SalesTax).Distinct<string>().ToList<string>();
                names.Add(EntityType.SalesTaxCode, refTaxCodes);
            }
            else
            {
                RefController.PaginateAndFetchAll(job, EntityType.SalesTaxCode);
            }
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateIFARefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();
            List<string> refClasses = (
                from priverioEntity in priverioEntities.Cast<ItemFixedAssetEntity>().ToList<ItemFixedAssetEntity>()
                select priverioEntity.Class).Distinct<string>().ToList<string>();
            names.Add(EntityType.Class, refClasses);
            // Only Class names are returned. Account is always passed to PaginateAndFetchAll and
            // gets no dictionary entry.
            RefController.PaginateAndFetchAll(job, EntityType.Account);
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateISTRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();
            List<ItemSalesTaxEntity> itemSalesTaxEntities = priverioEntities.Cast<ItemSalesTaxEntity>().ToList<ItemSalesTaxEntity>();
            List<string> refClasses = (
                from priverioEntity in itemSalesTaxEntities
                select priverioEntity.Class).Distinct<string>().ToList<string>();
            names.Add(EntityType.Class, refClasses);
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.NONE)
            {
                // For sales tax items the tax code names come from the record's own Name. Under
                // lookup NONE, a batch of three records named "A", "B", "A" yields ["A", "B"].
                List<string> refTaxCodes = (
                    from priverioEntity in itemSalesTaxEntities
                    select priverioEntity.Name).Distinct<string>().ToList<string>();
                names.Add(EntityType.SalesTaxCode, refTaxCodes);
            }
            else
            {
                RefController.PaginateAndFetchAll(job, EntityType.SalesTaxCode);
            }
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateISTGRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();
            List<ItemSalesTaxGroupEntity> itemSalesTaxGroupEntities = priverioEntities.Cast<ItemSalesTaxGroupEntity>().ToList<ItemSalesTaxGroupEntity>();
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.NONE)
            {
                // The names come from ItemSalesTax and are stored under EntityType.ItemSalesTax,
                // while the non-NONE branch calls PaginateAndFetchAll with SalesTaxCode. No Class
                // names are collected for this type.
                List<string> refTaxCodes = (
                    from priverioEntity in itemSalesTaxGroupEntities
                    select priverioEntity.ItemSalesTax).Distinct<string>().ToList<string>();
                names.Add(EntityType.ItemSalesTax, refTaxCodes);
            }
            else
            {
                RefController.PaginateAndFetchAll(job, EntityType.SalesTaxCode);
            }
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateONRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();
            // The cast result is discarded. ToList still enumerates it, so a record of any other
            // type throws InvalidCastException, and otherwise an empty dictionary is returned.
            priverioEntities.Cast<OtherNameEntity>().ToList<OtherNameEntity>();
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateItemPaymentRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();
            List<ItemPaymentEntity> itemPaymentEntities = priverioEntities.Cast<ItemPaymentEntity>().ToList<ItemPaymentEntity>();
            List<string> refClasses = (
                from priverioEntity in itemPaymentEntities
                select priverioEntity.Class).Distinct<string>().ToList<string>();
            names.Add(EntityType.Class, refClasses);
            // Account is called unconditionally, as for discounts and fixed assets.
            RefController.PaginateAndFetchAll(job, EntityType.Account);
            // Payment method names are always collected, since no lookup strategy is checked for
            // them.
            List<string> refPaymentMethods = (
                from priverioEntity in itemPaymentEntities
                select priverioEntity.PaymentMethod).Distinct<string>().ToList<string>();
            names.Add(EntityType.PaymentMethod, refPaymentMethods);
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulatePriceLevelRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> names = new Dictionary<EntityType, List<string>>();
            List<PriceLevelEntity> priceLevelEntities = priverioEntities.Cast<PriceLevelEntity>().ToList<PriceLevelEntity>();
            // Only a strategy other than NONE and EXACT_NAME calls PaginateAndFetchAll for Item.
            // For NONE or EXACT_NAME, the distinct item names from the records are returned
            // instead.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy != LookUpStrategy.NONE && job.JobContext.ImportSetting.ItemLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                RefController.PaginateAndFetchAll(job, EntityType.Item);
            }
            else
            {
                List<string> items = (
                    from priverioEntity in priceLevelEntities
                    select priverioEntity.Item).Distinct<string>().ToList<string>();
                names.Add(EntityType.Item, items);
            }
            // Currency names are collected under every item strategy.
            List<string> currencies = (
                from priverioEntity in priceLevelEntities
                select priverioEntity.Currency).Distinct<string>().ToList<string>();
            names.Add(EntityType.Currency, currencies);
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<GenericEntityDetail> AppendList(List<GenericEntityDetail> list1, List<GenericEntityDetail> list2, List<GenericEntityDetail> list3 = null, List<GenericEntityDetail> list4 = null, List<GenericEntityDetail> list5 = null, List<GenericEntityDetail> list6 = null, List<GenericEntityDetail> list7 = null, List<GenericEntityDetail> list8 = null, List<GenericEntityDetail> list9 = null, List<GenericEntityDetail> list10 = null, List<GenericEntityDetail> list11 = null, List<GenericEntityDetail> list12 = null)
        {
            // The result is a new list, but the elements are the callers' own objects and are not
            // copied. Items appear in argument order, list1 first.
            List<GenericEntityDetail> genericEntityDetails = new List<GenericEntityDetail>();
            // Null and empty lists are skipped, so any optional argument can be left out.
            if (list1 != null && list1.Count > 0)
            {
                foreach (GenericEntityDetail item in list1)
                {
                    // Setting ItemType changes the object itself, so the tag also shows through
                    // the caller's list1. If the same object is in two of the first eight lists,
                    // it is added twice and keeps the tag of the later list.
                    item.ItemType = "ITEM";
                    genericEntityDetails.Add(item);
                }
            }
            if (list2 != null && list2.Count > 0)
            {
                foreach (GenericEntityDetail item in list2)
                {
                    item.ItemType = "FIXED_ASSET";
                    genericEntityDetails.Add(item);
                }
            }
            if (list3 != null && list3.Count > 0)
            {
                foreach (GenericEntityDetail item in list3)
                {
                    item.ItemType = "INVENTORIABLE_ITEM";
                    genericEntityDetails.Add(item);
                }
            }
            if (list4 != null && list4.Count > 0)
            {
                foreach (GenericEntityDetail item in list4)
                {
                    item.ItemType = "ITEM_SALES_TAX";
                    genericEntityDetails.Add(item);
                }
            }
            if (list5 != null && list5.Count > 0)
            {
                foreach (GenericEntityDetail item in list5)
                {
                    item.ItemType = "ITEM_SALES_TAX_GROUP";
                    genericEntityDetails.Add(item);
                }
            }
            if (list6 != null && list6.Count > 0)
            {
                foreach (GenericEntityDetail item in list6)
                {
                    item.ItemType = "ITEM_ASSEMBLY";
                    genericEntityDetails.Add(item);
                }
            }
            if (list7 != null && list7.Count > 0)
            {
                foreach (GenericEntityDetail item in list7)
                {
                    item.ItemType = "DISCOUNT";
                    genericEntityDetails.Add(item);
                }
            }
            if (list8 != null && list8.Count > 0)
            {
                foreach (GenericEntityDetail item in list8)
                {
                    item.ItemType = "ITEM_PAYMENT";
                    genericEntityDetails.Add(item);
                }
            }
            // Lists 9 to 12 are appended unchanged, keeping whatever ItemType their items already
            // carry. For example, list1 with two items, list2 null and list9 with one item gives
            // three entries: two tagged "ITEM", then list9's item as it was.
            if (list9 != null && list9.Count > 0)
            {
                genericEntityDetails.AddRange(list9);
            }
            if (list10 != null && list10.Count > 0)
            {
                genericEntityDetails.AddRange(list10);
            }
            if (list11 != null && list11.Count > 0)
            {
                genericEntityDetails.AddRange(list11);
            }
            if (list12 != null && list12.Count > 0)
            {
                genericEntityDetails.AddRange(list12);
            }
            // With every argument null or empty, the result is an empty list, never null.
            return genericEntityDetails;
        }
    }
}
