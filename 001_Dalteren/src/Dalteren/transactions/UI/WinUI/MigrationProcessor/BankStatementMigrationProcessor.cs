/*
 * Adapts the base MigrationProcessor for bank statements. Entities pass through AdjustEntities
 * unchanged. The query is limited to the export's StartDate and EndDate, with no extra filters.
 * WriteIntoFile writes the records as a CSV file in the migration folder, named after the entity
 * type.
 */
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using ExportService.Filters;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class BankStatementMigrationProcessor : MigrationProcessor
    {
        public BankStatementMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            this.m_entityType = EntityType.BankStatement;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // No filtering is done here: every fetched statement is written.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Only this query uses the export's date range; the account query passes
            // DateTime.MinValue for both dates.
            var queryFilter = ESConstants.GetQBQueryFilter(this.m_entityType, this.m_exportDetails.StartDate, this.m_exportDetails.EndDate, string.Empty, new ObservableCollection<FilterEntity>(), false);
            return queryFilter;
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingSettings = GetMappingConfig();

            var filePath = Path.Combine(this.m_exportDetails.MigrationFolder, string.Format("{0}.csv", this.m_entityType));

            // The generic argument tells the exporter to treat each entity as a
            // BankStatementEntity.
            var isWritten = FileExporter.ExportToCSVFile<BankStatementEntity>(entities, mappingSettings, filePath, applyHideExport: true);

            return isWritten;
        }
    }
}
