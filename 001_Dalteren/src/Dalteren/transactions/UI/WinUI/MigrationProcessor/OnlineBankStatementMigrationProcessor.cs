/*
 * Exports bank statements in an online migration. The constructor fixes the entity type,
 * GetQueryFilter limits the query to the export's start and end dates, and AdjustEntities passes
 * entities through untouched. WriteIntoFile then writes them as one or more BankStatementEntity
 * CSV files in the migration folder.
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
    public class OnlineBankStatementMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineBankStatementMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.BankStatement;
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
            // Each group that Split returns becomes its own file. The captured counter numbers the
            // files from zero, so if the type formats as BankStatement the names run
            // BankStatement0.csv, BankStatement1.csv and so on.
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<BankStatementEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}{1}.csv", m_entityType, fileCount++)), true, null);
            });
            // Returns true after every group has been handed to the exporter.
            return true;
        }
    }
}
