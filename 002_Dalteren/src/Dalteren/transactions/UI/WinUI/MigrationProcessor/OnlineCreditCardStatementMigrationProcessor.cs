/*
 * Exports credit card statements for migration between the export's start and end dates. Entities
 * come back from AdjustEntities unchanged. WriteIntoFile maps each chunk from Split with the
 * configuration from GetMappingConfig and writes it to its own numbered CSV file under the
 * migration folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineCreditCardStatementMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCreditCardStatementMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.CreditCardStatement;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType,
            m_exportDetails.StartDate, m_exportDetails.EndDate, ESConstants.FLAG_NAME_COUNTRY_SPECIFIC, new ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
                   FileExporter.ExportToCSVFile<CreditCardStatementEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", m_entityType, fileCount++)), true));
            // The result is true whenever the loop finishes, and there is no false path, so the
            // caller cannot learn of a failed chunk from the return value.
            return true;
        }
    }
}
