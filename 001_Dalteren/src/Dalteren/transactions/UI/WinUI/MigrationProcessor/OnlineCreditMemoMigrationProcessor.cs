/*
 * Exports credit memos for a migration by querying them between the export's start and end dates,
 * keeping the fetched list as is, and writing it in batches to numbered CSV files in the migration
 * folder. The overrides share the entity type from the constructor and the export details given to
 * the base.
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
    public class OnlineCreditMemoMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCreditMemoMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // Because this is assigned after the base constructor, the entity type is in place
            // only for calls made once construction completes.
            m_entityType = EntityType.CreditMemo;
        }
      
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // The same list instance goes back, so every memo fetched is exported in its original
            // order.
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
                // The captured counter starts at 0 and rises by one per batch, so no two files
                // share a name within one run.
                FileExporter.ExportToCSVFile<CreditMemoEntity>(entitiesPerFile,
                                                                      mappingConfig,
                                                                      Path.Combine(m_exportDetails.MigrationFolder, String.Format(@"{0}-{1}.csv", m_entityType, fileCount++)), true);
            });

            return true;
        }
    }
}
