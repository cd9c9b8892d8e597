/*
 * Exports credit card charges for a migration: they are queried within the export's start and end
 * dates, kept exactly as fetched, then split into batches, and each batch is written to its own
 * CSV file in the migration folder. The overrides share only the entity type set in the
 * constructor and the export details handed to the base.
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
    public class OnlineCreditCardChargeMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCreditCardChargeMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // This runs after the base constructor has finished, so the entity type is set only
            // for calls made once construction completes.
            m_entityType = EntityType.CreditCardCharge;
        }      

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Returns the same list instance, so no charge is dropped or reordered before export.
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
                // The lambda captures fileCount and post-increments it, so the first batch's file
                // ends in -0.csv, the next in -1.csv, and so on.
                FileExporter.ExportToCSVFile<CreditCardChargeEntity>(entitiesPerFile,
                                                                      mappingConfig,
                                                                      Path.Combine(m_exportDetails.MigrationFolder, String.Format(@"{0}-{1}.csv", m_entityType, fileCount++)), true);
            });

            return true;
        }
    }
}
