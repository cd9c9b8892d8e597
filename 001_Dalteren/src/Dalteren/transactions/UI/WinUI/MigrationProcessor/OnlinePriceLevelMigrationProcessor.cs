/*
 * Exports price level records as CSV files for the online migration. GetQueryFilter requests
 * records without the export's date range, and AdjustEntities leaves them unchanged. WriteIntoFile
 * fetches the default mapping once and then writes each Id-grouped batch from Split to a numbered
 * file.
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
    public class OnlinePriceLevelMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlinePriceLevelMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.PriceLevel;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // The MinValue dates and empty filter collection match the other list processors; only
            // the entity type differs.
            return ESConstants.GetQBQueryFilter(m_entityType, System.DateTime.MinValue, System.DateTime.MinValue, Constants.GenerateIIFDefaultNamespace, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        /// <summary>
        /// GetMappingConfig takes the first default mapping for the session manager's country and
        /// this entity type, and gives null when that list is empty. The same value is then used
        /// for every batch.
        /// </summary>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            // Get Mapping config
            MappingConfig mappingConfig = GetMappingConfig();

            // Split entities per max entities per file
            int fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<PriceLevelEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.EntityFileNamePattern, m_entityType, fileCount++)), true);
            });
            return true;
        }
    }
}
