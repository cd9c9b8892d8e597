/*
 * Exports sales orders for the export date range to CSV files in the migration folder, one file
 * per chunk, without changing the fetched entities. m_entityType, set in the constructor, drives
 * both the query filter and the file names.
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
    public class OnlineSalesOrderMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineSalesOrderMigrationProcessor(ExportDetails exportDetails)
             : base(exportDetails)
        {
            m_entityType = EntityType.SalesOrder;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Pass-through: a null list is returned as null rather than being replaced by an empty
            // list.
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // The filter collection passed here is empty, so the query is narrowed only by entity
            // type, date range and the line-item option.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.STR_INCLUDE_LINE_ITEMS,
                        new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            int fileCount = 0;
            // The post-increment numbers the files 0, 1, 2 in chunk order.
            Split(entities).ForEach(entitiesPerFile => {
                ExportService.Manager.FileExporter.ExportToCSVFile<SalesOrderEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.STR_DALTEREN_CSV_FILE_NAME, m_entityType, fileCount++)), true, null);
            });
            return true;
        }
    }
}
