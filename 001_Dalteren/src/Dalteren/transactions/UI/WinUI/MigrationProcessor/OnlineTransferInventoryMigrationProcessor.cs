/*
 * Exports inventory transfers for the export date range to chunked CSV files in the migration
 * folder, without changing the fetched entities. m_entityType, set in the constructor, selects the
 * query and names each file, while the exporter writes the rows as InventoryTransferEntity.
 */
using ExportService.Filters;
using DalteRen.Common;
using DalteRen.ExternalStore.Executor;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineTransferInventoryMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineTransferInventoryMigrationProcessor(ExportDetails exportDetails)
             : base(exportDetails)
        {
            m_entityType = EntityType.TransferInventory;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Pass-through with no filtering, so null input is returned as null.
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // An empty filter collection leaves only type, dates and the line-item option to
            // narrow the query.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.STR_INCLUDE_LINE_ITEMS,
                        new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            int fileCount = 0;
            // Files are numbered from 0 in chunk order because fileCount is post-incremented.
            Split(entities).ForEach(entitiesPerFile => {
                ExportService.Manager.FileExporter.ExportToCSVFile<InventoryTransferEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.STR_DALTEREN_CSV_FILE_NAME, m_entityType, fileCount++)), true, null);
            });
            return true;
        }
    }
}
