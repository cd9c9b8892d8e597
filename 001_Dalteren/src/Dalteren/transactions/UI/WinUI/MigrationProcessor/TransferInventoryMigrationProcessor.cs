/*
 * Exports inventory transfers unchanged to one CSV file. The query uses the export window from
 * m_exportDetails as entered, with false as the last flag. WriteIntoFile sends every entity to
 * FileExporter typed as InventoryTransferEntity.
 */
using System.Collections.Generic;
using System.IO;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using ExportService.Filters;
using ExportService.Manager;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class TransferInventoryMigrationProcessor : MigrationProcessor
    {
        public TransferInventoryMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.TransferInventory;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            //No Adjustments
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate,
                m_exportDetails.EndDate, ESConstants.m_exportUserMode,
                new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            // All entities go into a single file named after m_entityType in MigrationFolder, and
            // the exporter's result is returned. Any element that does not fit
            // InventoryTransferEntity is the exporter's to handle, since no cast happens here.
            return FileExporter.ExportToCSVFile<InventoryTransferEntity>(entities, mappingConfig,
                Path.Combine(m_exportDetails.MigrationFolder,
                string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
