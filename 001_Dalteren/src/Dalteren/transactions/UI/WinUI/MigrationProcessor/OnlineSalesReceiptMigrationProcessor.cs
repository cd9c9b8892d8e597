/*
 * Exports sales receipts for the export date range to chunked CSV files in the migration folder,
 * leaving the fetched entities as they are. The constructor's m_entityType feeds both the query
 * filter and each output file name.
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
    public class OnlineSalesReceiptMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineSalesReceiptMigrationProcessor(ExportDetails exportDetails)
             : base(exportDetails)
        {
            m_entityType = EntityType.SalesReceipt;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // No filtering or correction is needed here, so the same list, or null, goes straight
            // on.
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // With no extra filter entities, only the type, the start and end dates and the
            // line-item option shape the query.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.STR_INCLUDE_LINE_ITEMS,
                        new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            int fileCount = 0;
            // The first chunk is written with index 0, because fileCount is read before it is
            // incremented.
            Split(entities).ForEach(entitiesPerFile => {
                ExportService.Manager.FileExporter.ExportToCSVFile<SalesReceiptEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.STR_DALTEREN_CSV_FILE_NAME, m_entityType, fileCount++)), true, null);
            });
            return true;
        }
    }
}
