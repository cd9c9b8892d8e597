/*
 * Exports vehicle mileage entities for an online migration by overriding the
 * OnlineMigrationProcessor hooks. Entities pass through unchanged, the query is limited to the
 * export's start and end dates on the modified-on column, and each list returned by Split is
 * written to its own CSV file in the migration folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using DalteRen.ExternalStore.Executor;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineVehicleMileageMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineVehicleMileageMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.VehicleMileage;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // The empty ObservableCollection means no extra column filters beyond the date range.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate,
                WinUIConstants.MODIFIED_ON_COLUMN, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            var success = true;
            // fileCount++ is a post-increment, so names run VehicleMileage-0.csv,
            // VehicleMileage-1.csv and so on. The &= operator on bool does not short-circuit, so
            // later lists are still exported after one fails.
            Split(entities).ForEach(entitiesPerFile => success &= FileExporter.ExportToCSVFile<VehicleMilegeEntity>(entitiesPerFile, mappingConfig,
                System.IO.Path.Combine(m_exportDetails.MigrationFolder, $@"{m_entityType}-{fileCount++}.csv")));
            // Reports success only if every chunk was exported.
            return success;
        }
    }
}
