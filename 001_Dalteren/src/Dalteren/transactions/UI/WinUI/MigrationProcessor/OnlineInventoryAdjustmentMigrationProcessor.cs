/*
 * Exports inventory adjustments into CSV files in the migration folder, querying only the date
 * range held in the export details. Entities are written as the query returns them, since
 * AdjustEntities changes nothing. WriteIntoFile splits them into chunks and writes one numbered
 * CSV file per chunk.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineInventoryAdjustmentMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineInventoryAdjustmentMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            // m_entityType drives both the query filter and the prefix of every output file name.
            m_entityType = PRIVERIO.EntityType.InventoryAdjustment;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
           return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "_fromOnlineMigration", new ObservableCollection<FilterEntity>(), false);

        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            // The counter starts at 0 and rises by one per chunk, giving
            // InventoryAdjustment_0.csv, InventoryAdjustment_1.csv and so on.
            Split(entities).ForEach(entitiesPerFile => { FileExporter.ExportToCSVFile<InventoryAdjustmentEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", m_entityType, fileCount++)), true); });
            return true;
        }
    }
}
