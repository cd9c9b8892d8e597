/*
 * Prepares journal entries for a CSV migration file. Unlike the item-type processors,
 * GetQueryFilter passes the export's StartDate and EndDate, so the user's chosen range goes into
 * the query. AdjustEntities leaves the list unchanged, and WriteIntoFile writes it as
 * JournalEntryEntity rows.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class JournalEntryMigrationProcessor : MigrationProcessor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exportDetails"></param>
        public JournalEntryMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.JournalEntry;
        }

        /// <summary>
        /// To exclude specific objects from the list
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // No entries are removed or changed.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // StartDate and EndDate come straight from ExportDetails and are not checked here, so
            // an end date before the start date is passed on as it is.
            var queryFilter = ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, UserSessionInfo.InternalCompanyId, new ObservableCollection<FilterEntity>(), false);
            return queryFilter;
        }

        /// <summary>
        /// To write the entities into the file
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();

            // The file name is Print_File formatted with "JournalEntry", placed in the migration
            // folder.
            string migrationFilePath = Path.Combine(m_exportDetails.MigrationFolder, string.Format(TransactionsConstants.Print_File, m_entityType.ToString()));

            return FileExporter.ExportToCSVFile<JournalEntryEntity>(entities, mappingConfig, migrationFilePath, true);
        }
    }
}
