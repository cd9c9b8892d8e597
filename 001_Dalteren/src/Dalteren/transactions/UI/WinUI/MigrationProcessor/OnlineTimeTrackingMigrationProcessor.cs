/*
 * Exports time-tracking records for the export date range to CSV files in the migration folder,
 * split into chunks, with no adjustment of the fetched records. m_entityType, set in the
 * constructor, drives the query filter and the file names.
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
    public class OnlineTimeTrackingMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineTimeTrackingMigrationProcessor(ExportDetails exportDetails)
             : base(exportDetails)
        {
            m_entityType = EntityType.TimeTracking;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // The list is returned unchanged; a null input stays null.
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // The filter collection is empty, so no criteria are added beyond type, date range and
            // the line-item option.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.STR_INCLUDE_LINE_ITEMS,
                        new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            int fileCount = 0;
            // Each chunk goes to its own file; the post-incremented counter numbers them from 0
            // upward.
            Split(entities).ForEach(entitiesPerFile => {
                ExportService.Manager.FileExporter.ExportToCSVFile<TimeTrackingEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.STR_DALTEREN_CSV_FILE_NAME, m_entityType, fileCount++)), true, null);
            });
            return true;
        }
    }
}
