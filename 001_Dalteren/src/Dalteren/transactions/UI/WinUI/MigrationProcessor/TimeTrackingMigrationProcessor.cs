/*
 * Exports time-tracking entries to a single CSV file without changing them. The query covers
 * m_exportDetails.StartDate through EndDate as entered, with false as the last filter flag.
 * WriteIntoFile passes the whole list to FileExporter typed as TimeTrackingEntity.
 */
using System.Collections.Generic;
using System.IO;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using ExportService.Filters;
using ExportService.Manager;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class TimeTrackingMigrationProcessor : MigrationProcessor
    {
        public TimeTrackingMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.TimeTracking;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            //No Adjustments
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate,
                m_exportDetails.EndDate, ESConstants.m_exportUserMode,
                new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            // The file is named after m_entityType with a .csv extension inside MigrationFolder.
            // The exporter's boolean becomes this step's result. Unlike the account processor, the
            // list is not split across several files.
            return FileExporter.ExportToCSVFile<TimeTrackingEntity>(entities, mappingConfig,
                Path.Combine(m_exportDetails.MigrationFolder,
                string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
