/*
 * Exports inventory assembly items for all dates, with their stock quantities blanked.
 * AdjustEntities casts each record to ItemAssemblyEntity and nulls its on-hand, on-order and
 * on-sales-order quantities. WriteIntoFile writes the rows as ItemAssemblyEntity to a file named
 * from the ItemInventoryAssembly entity type. The entity type set in the constructor feeds both
 * the query and the file name.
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
using System.Linq;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Exports every inventory assembly item to ItemInventoryAssembly.csv with its quantity
    /// fields cleared.
    /// </summary>
    public class ItemInventoryAssemblyMigrationProcessor : MigrationProcessor
    {
        public ItemInventoryAssemblyMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.ItemInventoryAssembly;
        }

        protected override List<Dalteren.Mapping.PRIVERIOEntity> AdjustEntities(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            // A null input becomes an empty list rather than null.
            if (entities == null)
            {
                return new List<Dalteren.Mapping.PRIVERIOEntity>();
            }

            // Cast throws InvalidCastException if an element is not an ItemAssemblyEntity; the row
            // type in WriteIntoFile matches this cast.
            List<ItemAssemblyEntity> adjustedEntities = entities.Cast<ItemAssemblyEntity>().ToList();
            adjustedEntities.ForEach(x =>
            {
                // Every record loses all three quantity values, whatever they held, so those
                // columns are written without values.
                x.QuantityOnHand = null;
                x.QuantityOnOrder = null;
                x.QuantityOnSalesOrder = null;
            });

            // The list is cast back to the base type to match the override's return type.
            return adjustedEntities.Cast<Dalteren.Mapping.PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // DateTime.MinValue for both bounds means the chosen export dates do not limit the
            // query.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue,
                ESConstants.DATE_MODIFIED, new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            MappingConfig config = GetMappingConfig();
            // The file name comes from the entity type, not the row class: a MigrationFolder of
            // "out" gives out\ItemInventoryAssembly.csv on Windows.
            return FileExporter.ExportToCSVFile<ItemAssemblyEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, String.Format("{0}.csv", m_entityType)),
                true
            );
        }
    }
}
