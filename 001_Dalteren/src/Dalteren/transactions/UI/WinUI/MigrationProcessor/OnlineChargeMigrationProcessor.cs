/*
 * Exports charges in an online migration. The entity type is Charge, but the CSV rows are written
 * through the StatementChargeEntity mapping type. The query is bounded by the export start and end
 * dates, entities pass through unchanged, and each group from Split is written to its own numbered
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
    public class OnlineChargeMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineChargeMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Charge;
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
            Split(entities).ForEach(entitiesPerFile =>
            {
                // Every entity in a group is exported as a StatementChargeEntity, and the file
                // name takes the entity type plus a zero-based counter, for example Charge0.csv.
                FileExporter.ExportToCSVFile<StatementChargeEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}{1}.csv", m_entityType, fileCount++)), true, null);
            });
            return true;
        }
    }
}
