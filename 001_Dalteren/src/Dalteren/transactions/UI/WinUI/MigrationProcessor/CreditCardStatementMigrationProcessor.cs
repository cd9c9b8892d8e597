/*
 * Writes credit card statements to a CSV file in the migration folder. The query is limited to the
 * export's start and end dates, AdjustEntities changes nothing, and WriteIntoFile writes
 * CreditCardStatementEntity rows.
 */
using Dalteren.transactions.UI.WinUI.Helpers;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class CreditCardStatementMigrationProcessor : MigrationProcessor
    {
        public CreditCardStatementMigrationProcessor(ViewModel.ExportDetails exportDetails) : base(exportDetails)
        {
            // This is set only after the base constructor returns, so the base constructor runs
            // before m_entityType is CreditCardStatement.
            m_entityType = PRIVERIO.EntityType.CreditCardStatement;
        }

        protected override List<Mapping.PRIVERIOEntity> AdjustEntities(List<Mapping.PRIVERIOEntity> entities)
        {
            // The list is returned as it came in, null included.
            return entities;
        }

        protected override ExportService.Filters.QBQueryFilter GetQueryFilter()
        {
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.EXPORT, new System.Collections.ObjectModel.ObservableCollection<ExportService.Filters.FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<Mapping.PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            // The export's success flag is returned unchanged.
            return ExportService.Manager.FileExporter.ExportToCSVFile<Dalteren.Mapping.CreditCardStatementEntity>(entities,
              mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.ENTITY_FILE_NAME_FORMAT, m_entityType)), true);
        }
    }
}
