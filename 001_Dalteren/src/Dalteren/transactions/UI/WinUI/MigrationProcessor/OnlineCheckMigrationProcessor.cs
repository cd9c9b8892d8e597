/*
 * Exports checks in an online migration. The constructor fixes the entity type, GetQueryFilter
 * limits the query to the export's start and end dates, and AdjustEntities leaves the list
 * unchanged. WriteIntoFile splits the entities and writes each group to a numbered CheckEntity CSV
 * file in the migration folder.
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
    public class OnlineCheckMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCheckMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Check;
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
            // Each group gets its own file. The captured counter is read and then incremented, so
            // two groups produce Check0.csv and Check1.csv.
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<CheckEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}{1}.csv", m_entityType, fileCount++)), true, null);
            });
            // Always returns true once the loop ends.
            return true;
        }
    }
}
