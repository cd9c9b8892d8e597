/*
 * Handles the migration step for payment items. The entity type is fixed to ItemPayment, and
 * records are fetched with a filter that has no export date range. They are passed on unchanged
 * and exported to a CSV file in the migration folder, named from the entity type.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.Helpers;
using IOPath = System.IO.Path;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class ItemPaymentMigrationProcessor : MigrationProcessor
    {
        public ItemPaymentMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.ItemPayment;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Nothing is pruned or cleared for this type, and the same list is returned, even when
            // it is null.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue, so the export's StartDate and EndDate play no part
            // in this filter.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, Constants.ACTIVE_ONLY, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var config = GetMappingConfig();
            return FileExporter.ExportToCSVFile<ItemPaymentEntity>(entities, config, IOPath.Combine(m_exportDetails.MigrationFolder, string.Format(AppConstants.MIGRATION_FILE_FORMAT, m_entityType)), true);
        }
    }
}
