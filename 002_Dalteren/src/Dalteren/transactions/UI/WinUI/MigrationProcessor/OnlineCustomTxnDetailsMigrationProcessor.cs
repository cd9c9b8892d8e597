/*
 * Exports custom transaction details for migration. They are fetched for the export's date range
 * and left as they are. WriteIntoFile then maps them with the current country's journal entry
 * mapping and writes JournalEntryEntity rows, while the file names still use the custom
 * transaction detail type.
 */
using ExportService.Filters;
using ExportService.Manager;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineCustomTxnDetailsMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCustomTxnDetailsMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.CustomTxnDetail;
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
            // Takes the first journal entry mapping for the session's country instead of calling
            // GetMappingConfig; when no such mapping exists, FirstOrDefault gives null.
            var mappingConfig = MappingFactory.GetMigrationQBODefaultMapping(QBSessionManager.Country, EntityType.JournalEntry).FirstOrDefault();
            var fileCount = 0;
            // Chunks are numbered from zero in Split order, so the file names end in _0, _1 and so
            // on.
            Split(entities).ForEach(entitiesPerFile =>
                   FileExporter.ExportToCSVFile<JournalEntryEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", m_entityType, fileCount++)), true));
            return true;
        }
    }
}
