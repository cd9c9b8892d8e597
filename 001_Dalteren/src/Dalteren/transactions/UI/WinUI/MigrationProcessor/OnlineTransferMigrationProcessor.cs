/*
 * Exports transfers for the export date range to CSV files in the migration folder, one per chunk,
 * leaving the fetched entities unchanged. The constructor's m_entityType feeds both the query
 * filter and the output file names.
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
    public class OnlineTransferMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineTransferMigrationProcessor(ExportDetails exportDetails)
             : base(exportDetails)
        {
            m_entityType = EntityType.Transfer;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Entities pass through untouched; a null list stays null.
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // No extra filter entities are passed, so only the entity type, the date range and the
            // line-item option apply.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.STR_INCLUDE_LINE_ITEMS,
                        new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            int fileCount = 0;
            // Each chunk goes to a separate file, indexed 0, 1, 2 by the post-incremented counter.
            Split(entities).ForEach(entitiesPerFile => {
                ExportService.Manager.FileExporter.ExportToCSVFile<TransferEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.STR_DALTEREN_CSV_FILE_NAME, m_entityType, fileCount++)), true, null);
            });
            return true;
        }
    }
}
