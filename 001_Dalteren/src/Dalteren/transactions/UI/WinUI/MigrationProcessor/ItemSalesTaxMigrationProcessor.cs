/*
 * Handles the migration step for single sales tax items, with the entity type set to ItemSalesTax.
 * It uses a filter without the export's date range and does not adjust the fetched entities. It
 * exports them as ItemSalesTaxEntity rows into the migration folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.Helpers;
using IOPath = System.IO.Path;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class ItemSalesTaxMigrationProcessor : MigrationProcessor
    {
        public ItemSalesTaxMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.ItemSalesTax;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // The entities pass through untouched. ItemMigrationProcessor fetches this same kind
            // to exclude matching names from its own list.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both date arguments are DateTime.MinValue rather than StartDate and EndDate, so
            // every run builds the same filter whatever period was chosen.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, Constants.ACTIVE_ONLY, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var config = GetMappingConfig();
            return FileExporter.ExportToCSVFile<ItemSalesTaxEntity>(entities, config, IOPath.Combine(m_exportDetails.MigrationFolder, string.Format(AppConstants.MIGRATION_FILE_FORMAT, m_entityType)), true);
        }
    }
}
