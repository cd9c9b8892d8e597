/*
 * Exports credit card statements for a migration: it selects them by the export's start and end
 * dates, leaves the fetched list unchanged, splits it into batches and writes every batch to its
 * own CSV file in the migration folder. The overrides share only the entity type from the
 * constructor and the export details kept by the base.
 */
using System.Collections.Generic; 
using DalteRen.ExternalStore.Executor;
using ExportService.Filters;
using Dalteren.PRIVERIO; 
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel; 
using System;
using System.Collections.ObjectModel;
using System.IO;
using ExportService.Manager;
using QBService; 

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineCreditCardStatementMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCreditCardStatementMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {            
            // This is set after the base constructor has run, so only calls made after
            // construction see this entity type.
            m_entityType = EntityType.CreditCardStatement;
        }        

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // No statement is filtered or reordered; the same list instance is returned.
            return entities;
        }        

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType,
                      m_exportDetails.StartDate,
                      m_exportDetails.EndDate,
                      ESConstants.FinancialDateType,
                      new ObservableCollection<FilterEntity>(),
                      false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // Batch files are numbered from 0 by the captured counter, which is
                // post-incremented once per batch.
                FileExporter.ExportToCSVFile<CreditCardStatementEntity>(entitiesPerFile,
                                                                      mappingConfig,
                                                                      Path.Combine(m_exportDetails.MigrationFolder, String.Format(@"{0}-{1}.csv", m_entityType, fileCount++)), true);
            });

            return true;
        }
    }
}
