/*
 * Fills in the inventory-adjustment hooks of MigrationProcessor. The constructor fixes the entity
 * type, which then selects the query filter and names the CSV file. The filter uses the export's
 * StartDate and EndDate against the modified date. The CSV is written with
 * InventoryAdjustmentEntity as the row type.
 */
using ExportService.Manager;
using ExportService.Filters;
using log4net;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Exports inventory adjustments changed within the chosen date range to
    /// InventoryAdjustment.csv.
    /// </summary>
    public class InventoryAdjustmentMigrationProcessor : MigrationProcessor
    {
        public InventoryAdjustmentMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // The inherited m_entityType is used later for both the query filter and the CSV file
            // name.
            m_entityType = EntityType.InventoryAdjustment;
        }

        protected override List<Dalteren.Mapping.PRIVERIOEntity> AdjustEntities(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            // No per-record change is needed, so the list is returned as it was received.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Same date-range filter as the estimate export; only the entity type differs.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate,
                ESConstants.DATE_MODIFIED, new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            // GetMappingConfig comes from the base class, and its result is passed straight to the
            // exporter.
            MappingConfig config = GetMappingConfig();
            // Writes to InventoryAdjustment.csv, named from the entity type.
            return FileExporter.ExportToCSVFile<InventoryAdjustmentEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, String.Format("{0}.csv", m_entityType)),
                true
            );
        }
    }
}
