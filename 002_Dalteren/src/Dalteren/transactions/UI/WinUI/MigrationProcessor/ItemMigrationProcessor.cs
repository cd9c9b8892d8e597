/*
 * Prepares items for a CSV migration file. AdjustEntities first drops items whose names match an
 * assembly, group, sales tax, sales tax group, discount, payment or fixed asset entry, then
 * empties their quantity fields. GetQueryFilter builds the item query without the export's date
 * range, and WriteIntoFile writes the list to a file named after the entity type.
 */
using ExportService.Filters;
using ExportService.Manager;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Represents the migration processor instance of Item transaction
    /// </summary>
    public class ItemMigrationProcessor : MigrationProcessor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exportDetails"></param>
        public ItemMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            // The entity type set here feeds both the query filter and the output file name, which
            // gets "Item".
            m_entityType = EntityType.Item;
        }

        /// <summary>
        /// To exclude specific objects from the list
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Exclusion runs before clearing, so quantities are cleared only on items that stay.
            // Each step turns a null list into an empty one, so the result is never null.
            entities = ExcludeFromItems(entities);
            
            entities = ClearQuantitiesForItems(entities);

            return entities;
        }

        /// <summary>
        /// To exclude specific objects which are in a different object of the transaction
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        private List<PRIVERIOEntity> ExcludeFromItems(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            // Every entity must be an ItemEntity; otherwise Cast throws InvalidCastException while
            // ToList builds the list.
            var itemList = entities.Cast<ItemEntity>().ToList();

            var itemAssemblies = QBGeneralService.FetchEntityList(EntityType.ItemInventoryAssembly, null).Cast<ItemAssembly>().ToList();
            var itemGroups = QBGeneralService.FetchEntityList(EntityType.ItemGroup, null).Cast<ItemGroup>().ToList();

            var itemSalesTaxs = QBGeneralService.FetchEntityList(EntityType.ItemSalesTax, null).Cast<ItemSalesTax>().ToList();
            var itemSalesTaxGroups = QBGeneralService.FetchEntityList(EntityType.ItemSalesTaxGroup, null).Cast<ItemSalesTaxGroup>().ToList();
            var itemDiscounts = QBGeneralService.FetchEntityList(EntityType.ItemDiscount, null).Cast<ItemDiscount>().ToList();
            var itemPayments = QBGeneralService.FetchEntityList(EntityType.ItemPayment, null).Cast<ItemPayment>().ToList();
            var itemFixedAssets = QBGeneralService.FetchEntityList(EntityType.ItemFixedAsset, null).Cast<ItemFixedAsset>().ToList();

            // An item is removed when its Name equals an entry's FullName, or that entry's Name
            // when FullName is null. The comparison is exact and case-sensitive: "Parts:Kit" goes
            // if an assembly has FullName "Parts:Kit", but "parts:kit" stays.
            itemList.RemoveAll(x => itemAssemblies.Any(y => x.Name == (y.FullName ?? y.Name)));
            itemList.RemoveAll(x => itemGroups.Any(y => x.Name == (y.FullName ?? y.Name)));

            //SalesTax
            itemList.RemoveAll(x => itemSalesTaxs.Any(y => x.Name == (y.FullName ?? y.Name)));
            itemList.RemoveAll(x => itemSalesTaxGroups.Any(y => x.Name == (y.FullName ?? y.Name)));
            itemList.RemoveAll(x => itemDiscounts.Any(y => x.Name == (y.FullName ?? y.Name)));
            itemList.RemoveAll(x => itemPayments.Any(y => x.Name == (y.FullName ?? y.Name)));

            itemList.RemoveAll(x => itemFixedAssets.Any(y => x.Name == (y.FullName ?? y.Name)));

            return itemList.Cast<PRIVERIOEntity>().ToList();
        }

        /// <summary>
        /// To clear the quantity fields before adding the entities into migration file.
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        private List<PRIVERIOEntity> ClearQuantitiesForItems(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            var itemList = entities.Cast<ItemEntity>().ToList();

            // Each remaining item's three quantity fields are set to null, so no quantities are
            // written to the migration file.
            itemList.ForEach(x => { x.QuantityOnHand = null; x.QuantityOnOrder = null; x.QuantityOnSalesOrder = null; });

            return itemList.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // DateTime.MinValue is passed for both dates instead of the export's StartDate and
            // EndDate, so the user's chosen range does not narrow the item query. The filter
            // collection is new and empty.
            var queryFilter = ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, UserSessionInfo.InternalCompanyId, new ObservableCollection<FilterEntity>(), false);
            return queryFilter;
        }

        /// <summary>
        /// To write the entities into the file
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();

            // The path joins the migration folder with TransactionsConstants.Print_File formatted
            // with the entity type name, so each entity type gets its own file in that folder.
            string migrationFilePath = Path.Combine(m_exportDetails.MigrationFolder, string.Format(TransactionsConstants.Print_File, m_entityType.ToString()));

            return FileExporter.ExportToCSVFile<ItemEntity>(entities, mappingConfig, migrationFilePath, true);
        }
    }
}
