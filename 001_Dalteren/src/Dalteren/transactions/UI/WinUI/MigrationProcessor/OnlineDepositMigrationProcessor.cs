/*
 * Exports deposits for a migration by querying them within the export's start and end dates,
 * passing the fetched list through untouched, and writing it in batches to separate CSV files in
 * the migration folder. The overrides share the entity type set in the constructor and the export
 * details held by the base.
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
    public class OnlineDepositMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineDepositMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // This is assigned once the base constructor has run, so it is available only to calls
            // made after construction.
            m_entityType = EntityType.Deposit;
        }
       
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // The same list instance is returned, so deposits are exported as fetched.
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
                // The counter captured by the lambda numbers the files 0, 1, 2 and so on, one per
                // batch.
                FileExporter.ExportToCSVFile<DepositEntity>(entitiesPerFile,
                                                                      mappingConfig,
                                                                      Path.Combine(m_exportDetails.MigrationFolder, String.Format(@"{0}-{1}.csv", m_entityType, fileCount++)), true);
            });

            return true;
        }
    }
}
