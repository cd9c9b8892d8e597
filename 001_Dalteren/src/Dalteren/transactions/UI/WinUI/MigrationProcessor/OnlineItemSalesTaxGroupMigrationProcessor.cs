/*
 * Exports item sales tax group records as CSV files for the online migration. The constructor
 * fixes the entity type, which the query filter, the default mapping lookup and the file names all
 * read. AdjustEntities leaves the entities unchanged, and WriteIntoFile splits them into batches
 * grouped by Id and writes one numbered file per batch.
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
    public class OnlineItemSalesTaxGroupMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineItemSalesTaxGroupMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            // The inherited m_entityType must be set here, because GetQueryFilter,
            // GetMappingConfig and the file name pattern all read it later.
            m_entityType = EntityType.ItemSalesTaxGroup;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Passes DateTime.MinValue as both dates and an empty filter collection, so the
            // export's own start and end dates are not used for this type.
            return ESConstants.GetQBQueryFilter(m_entityType, System.DateTime.MinValue, System.DateTime.MinValue, Constants.GenerateIIFDefaultNamespace, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            // Get Mapping config
            MappingConfig mappingConfig = GetMappingConfig();

            // Split entities per max entities per file
            int fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<ItemSalesTaxGroupEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.EntityFileNamePattern, m_entityType, fileCount++)), true);
            });
            return true;
        }
    }
}
