/*
 * Exports time tracking records to a single CSV file for migration and passes the fetched entities
 * through unchanged. The query uses the StartDate to EndDate range from the shared export details
 * as given. The file sits in the migration folder and is named after the entity type.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class TimeTrackingMigrationProcessor : MigrationProcessor
    {
        public TimeTrackingMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.TimeTracking;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "ReportGroup", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            // The exporter's own result is returned, so a failed write is reported to the caller
            // as false.
            return FileExporter.ExportToCSVFile<TimeTrackingEntity>(entities, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
