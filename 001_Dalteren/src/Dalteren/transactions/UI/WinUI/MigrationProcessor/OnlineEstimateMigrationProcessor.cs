/*
 * Exports estimates from the online source into CSV files in the migration folder. Unlike the
 * reference-data processors, the query is limited to the StartDate and EndDate of the export
 * details. Records pass through AdjustEntities unchanged before WriteIntoFile writes each chunk
 * from Split to its own numbered file.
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
    public class OnlineEstimateMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineEstimateMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.Estimate;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities; ;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // The export period from the export details narrows this query, where the undated
            // processors pass DateTime.MinValue instead.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "_fromOnlineMigration", new ObservableCollection<FilterEntity>(), false);
        }


        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            // File names run Estimate_0.csv, Estimate_1.csv and so on, one per chunk, all in
            // MigrationFolder.
            Split(entities).ForEach(entitiesPerFile => { FileExporter.ExportToCSVFile<EstimateEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", m_entityType, fileCount++)), true); });
            return true;
        }
    }
}
