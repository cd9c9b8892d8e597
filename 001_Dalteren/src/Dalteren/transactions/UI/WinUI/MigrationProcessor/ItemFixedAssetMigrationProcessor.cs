/*
 * Exports fixed-asset items, ignoring the export's date range. The entity type set at construction
 * picks the query and names the CSV file. Records are written unchanged with ItemFixedAssetEntity
 * as the row type.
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
    /// Exports every fixed-asset item to ItemFixedAsset.csv, with no date limit.
    /// </summary>
    public class ItemFixedAssetMigrationProcessor : MigrationProcessor
    {
        public ItemFixedAssetMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // Read later by GetQueryFilter and WriteIntoFile, so it must be assigned here.
            m_entityType = EntityType.ItemFixedAsset;
        }

        protected override List<Dalteren.Mapping.PRIVERIOEntity> AdjustEntities(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            // No per-record change is made; a null list is passed back as null.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both bounds are DateTime.MinValue rather than the export's StartDate and EndDate.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue,
                ESConstants.DATE_MODIFIED, new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            // The mapping config from the base class is passed to the exporter together with the
            // rows.
            MappingConfig config = GetMappingConfig();
            // The file name follows the entity type, giving ItemFixedAsset.csv.
            return FileExporter.ExportToCSVFile<ItemFixedAssetEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, String.Format("{0}.csv", m_entityType)),
                true
            );
        }
    }
}
