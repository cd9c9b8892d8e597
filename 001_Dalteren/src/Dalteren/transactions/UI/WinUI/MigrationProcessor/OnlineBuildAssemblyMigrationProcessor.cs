/*
 * Exports build assembly records in an online migration. The constructor sets the entity type,
 * GetQueryFilter restricts the query to the export's start and end dates, and AdjustEntities
 * returns the list unchanged. WriteIntoFile writes each group from Split to a numbered
 * BuildAssemblyEntity CSV file in the migration folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineBuildAssemblyMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineBuildAssemblyMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.BuildAssembly;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, ESConstants.ServiceDate, new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();

            var fileCount = 0;
            // One file is written per group. The counter starts at zero and rises by one per file,
            // for example BuildAssembly0.csv then BuildAssembly1.csv.
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<BuildAssemblyEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}{1}.csv", m_entityType, fileCount++)), true, null);
            });
            // Reports success once every group has been passed to the exporter.
            return true;
        }
    }
}
