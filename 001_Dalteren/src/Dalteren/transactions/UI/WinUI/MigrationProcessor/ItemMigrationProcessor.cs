/*
 * Prepares item records for migration. The constructor fixes the entity type to Item.
 * GetQueryFilter builds a fetch filter that leaves out the export's date range. AdjustEntities
 * prunes and blanks the fetched list, and WriteIntoFile exports what is left to a CSV file in the
 * migration folder. These three methods override hooks of the MigrationProcessor base, which holds
 * m_entityType and m_exportDetails. AdjustEntities removes entries before it clears quantities, so
 * only the items that survive are touched.
 */
using Dalteren.transactions.UI.WinUI.Helpers;
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Linq;
using Dalteren.transactions.UI.WinUI.ViewModel;
using IOPath = System.IO.Path;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class ItemMigrationProcessor : MigrationProcessor
    {
        public ItemMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            // GetQueryFilter and WriteIntoFile both read this value, so it sets both the fetch
            // filter and the output file name.
            m_entityType = EntityType.Item;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // A null list comes back as an empty one here, so the quantity step never receives
            // null.
            entities = ExcludeFromItems(entities);
            entities = ClearQuantitiesForItems(entities);
            return entities;
        }

        private List<PRIVERIOEntity> ExcludeFromItems(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
            {
                return new List<PRIVERIOEntity>();
            }

            // Every entry must be an ItemEntity, or Cast throws InvalidCastException when ToList
            // runs. Each call makes seven fetches of the other item kinds.
            var items = entities.Cast<ItemEntity>().ToList();
            var itemAssemblies = QBService.QBGeneralService.FetchEntityList(EntityType.ItemInventoryAssembly, null).Cast<ItemAssembly>().ToList();
            var itemGroups = QBService.QBGeneralService.FetchEntityList(EntityType.ItemGroup, null).Cast<ItemGroup>().ToList();
            var itemSalesTaxs = QBService.QBGeneralService.FetchEntityList(EntityType.ItemSalesTax, null).Cast<ItemSalesTax>().ToList();
            var itemSalesTaxGroups = QBService.QBGeneralService.FetchEntityList(EntityType.ItemSalesTaxGroup, null).Cast<ItemSalesTaxGroup>().ToList();
            var itemDiscounts = QBService.QBGeneralService.FetchEntityList(EntityType.ItemDiscount, null).Cast<ItemDiscount>().ToList();
            var itemPayments = QBService.QBGeneralService.FetchEntityList(EntityType.ItemPayment, null).Cast<ItemPayment>().ToList();
            var itemFixedAssets = QBService.QBGeneralService.FetchEntityList(EntityType.ItemFixedAsset, null).Cast<ItemFixedAsset>().ToList();

            // An item is dropped when its Name equals another kind's FullName, or that kind's Name
            // when FullName is null. The check is case-sensitive: an assembly with FullName
            // "Parts:Bolt" removes the item "Parts:Bolt" but not "parts:bolt".
            items.RemoveAll(x => itemAssemblies.Any(y => x.Name == (y.FullName != null ? y.FullName : y.Name)));
            items.RemoveAll(x => itemGroups.Any(y => x.Name == (y.FullName != null ? y.FullName : y.Name)));
            items.RemoveAll(x => itemSalesTaxs.Any(y => x.Name == (y.FullName != null ? y.FullName : y.Name)));
            items.RemoveAll(x => itemSalesTaxGroups.Any(y => x.Name == (y.FullName != null ? y.FullName : y.Name)));
            items.RemoveAll(x => itemDiscounts.Any(y => x.Name == (y.FullName != null ? y.FullName : y.Name)));
            items.RemoveAll(x => itemPayments.Any(y => x.Name == (y.FullName != null ? y.FullName : y.Name)));
            items.RemoveAll(x => itemFixedAssets.Any(y => x.Name == (y.FullName != null ? y.FullName : y.Name)));

            return items.Cast<PRIVERIOEntity>().ToList();
        }

        private List<PRIVERIOEntity> ClearQuantitiesForItems(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
            {
                return new List<PRIVERIOEntity>();
            }

            var items = entities.Cast<ItemEntity>().ToList();
            // The list holds the same objects the caller passed in, so the nulled quantities also
            // show through the original entities.
            items.ForEach(x =>
            {
                x.QuantityOnHand = null;
                x.QuantityOnOrder = null;
                x.QuantityOnSalesOrder = null;
            });
            return items.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue, so unlike the receipt and journal processors this
            // filter does not use the export's StartDate and EndDate.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, Constants.ACTIVE_ONLY, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var config = GetMappingConfig();
            // The file name is MIGRATION_FILE_FORMAT filled with the entity type and joined to the
            // migration folder. The exporter's bool is returned unchanged.
            return FileExporter.ExportToCSVFile<ItemEntity>(entities, config, IOPath.Combine(m_exportDetails.MigrationFolder, string.Format(AppConstants.MIGRATION_FILE_FORMAT, m_entityType)), true);
        }
    }
}
