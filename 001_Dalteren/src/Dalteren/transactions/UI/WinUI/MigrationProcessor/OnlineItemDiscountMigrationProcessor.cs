/*
 * Exports item discounts into CSV files in the migration folder without any date range. The query
 * fetches the item discounts the filter matches, and AdjustEntities returns them as they are.
 * WriteIntoFile maps each chunk from Split through the mapping configuration into its own numbered
 * file.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineItemDiscountMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineItemDiscountMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.ItemDiscount;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both date bounds are DateTime.MinValue, so StartDate and EndDate play no part here.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, "_fromOnlineMigration", new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            // GetMappingConfig is read once and shared by every chunk; files run
            // ItemDiscount_0.csv, ItemDiscount_1.csv and so on.
            Split(entities).ForEach(entitiesPerFile => { FileExporter.ExportToCSVFile<ItemDiscountEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", m_entityType, fileCount++)), true); });
            return true;
        }
    }
}
