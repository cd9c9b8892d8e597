/*
 * Handles the migration step for item receipts, which are limited to the export's date range,
 * unlike the list-style item processors. The filter takes StartDate and EndDate from
 * m_exportDetails. The entities pass through unchanged, and WriteIntoFile exports them as
 * ItemReceiptEntity rows.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.Helpers;
using IOPath = System.IO.Path;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class ItemReceiptMigrationProcessor : MigrationProcessor
    {
        public ItemReceiptMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.ItemReceipt;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // The list is returned as given, so a null list is not replaced by an empty one here.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.ACTIVE_ONLY, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var config = GetMappingConfig();
            // Output goes to MigrationFolder under a name built from MIGRATION_FILE_FORMAT and the
            // ItemReceipt entity type.
            return FileExporter.ExportToCSVFile<ItemReceiptEntity>(entities, config, IOPath.Combine(m_exportDetails.MigrationFolder, string.Format(AppConstants.MIGRATION_FILE_FORMAT, m_entityType)), true);
        }
    }
}
