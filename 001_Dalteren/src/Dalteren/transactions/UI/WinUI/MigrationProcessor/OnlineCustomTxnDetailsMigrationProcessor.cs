/*
 * Exports custom transaction details for a migration: they are queried within the export's start
 * and end dates, kept as fetched, and written in batches to CSV files. The files are named after
 * the custom detail type, but their layout comes from the journal entry default mapping and entity
 * type.
 */
using System.Collections.Generic;
using DalteRen.ExternalStore.Executor;
using ExportService.Filters;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using ExportService.Manager;
using QBService;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineCustomTxnDetailsMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCustomTxnDetailsMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // This is set after the base constructor runs, and it drives the query filter and the
            // file names but not the CSV layout.
            m_entityType = EntityType.CustomTxnDetail;
        }        

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }        

        protected override ExportService.Filters.QBQueryFilter GetQueryFilter()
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
            // This skips GetMappingConfig and takes the journal entry default mapping for the
            // session's country; FirstOrDefault gives null when no mapping is returned.
            var mappingConfig = MappingFactory.GetMigrationQBODefaultMapping(QBSessionManager.Country, EntityType.JournalEntry, null).FirstOrDefault();
            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // Each batch is written as journal entry rows to a file whose counter starts at 0
                // and rises by one per batch.
                FileExporter.ExportToCSVFile<JournalEntryEntity>(entitiesPerFile,
                                                                      mappingConfig,
                                                                      Path.Combine(m_exportDetails.MigrationFolder, String.Format(@"{0}-{1}.csv", m_entityType, fileCount++)), true);
            });
            return true;
        }
    }
}
