/*
 * Exports journal entries to CSV files for the online migration. Unlike the list processors, its
 * query filter is bounded by the export's start and end dates. The fetched entities are kept as
 * they are, and WriteIntoFile writes them in Id-grouped batches, one numbered file each.
 */
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using ExportService.Filters;
using ExportService.Manager;
using System.IO;
using PRIVERIOEntity = Dalteren.Mapping.PRIVERIOEntity;
using FilterEntity = ExportService.Filters.FilterEntity;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineJournalEntryMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineJournalEntryMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.JournalEntry;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Reads StartDate and EndDate from the ExportDetails passed to the constructor each
            // time the filter is built.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.GenerateIIFDefaultNamespace, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            // Get Mapping config
            MappingConfig mappingConfig = GetMappingConfig();

            // Split entities per max entities per file
            int fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // Split never divides a group of entities with the same Id, so a batch can exceed
                // 3000 entities when a single Id group is larger than that.
                FileExporter.ExportToCSVFile<JournalEntryEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.EntityFileNamePattern, m_entityType, fileCount++)), true);
            });
            // Returns true in every case, including an empty list, where Split yields no batches
            // and no file is created.
            return true;
        }
    }
}
