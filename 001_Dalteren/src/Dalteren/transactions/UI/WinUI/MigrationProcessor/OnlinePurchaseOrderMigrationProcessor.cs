/*
 * Pulls purchase orders for the export date range, drops those flagged as fully received or
 * manually closed, and writes the rest to one or more CSV files in the migration folder. The
 * constructor sets m_entityType, which both the query filter and the output file names read.
 * AdjustEntities filters only when the export's entity detail matches the purchase-order name;
 * otherwise it passes the list through unchanged.
 */
using ExportService.Filters;
using DalteRen.Common;
using DalteRen.ExternalStore.Executor;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlinePurchaseOrderMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlinePurchaseOrderMigrationProcessor(ExportDetails exportDetails)
             : base(exportDetails)
        {
            // GetQueryFilter and WriteIntoFile both read this, so it has to be set before either
            // runs.
            m_entityType = EntityType.PurchaseOrder;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            if (m_exportDetails.EntityDetail.Name == Constants.STR_PURCHASE_ORDER)
            {
                // Only this branch turns a null list into an empty one; the else branch returns
                // null as given.
                if (entities == null)
                    return new List<PRIVERIOEntity>();

                // Every element must be a PurchaseOrderEntity, or the cast throws
                // InvalidCastException.
                var validEntities = entities.Cast<PurchaseOrderEntity>().ToList();

                // Flags are lowercased and trimmed before comparing, so " TRUE " matches; a null
                // flag yields null, never matches, and keeps the order.
                validEntities.RemoveAll(x => 
                (x.IsFullyReceived?.ToLower().Trim() == "true" || x.IsManuallyClosed?.ToLower().Trim() == "true"));
    
                return validEntities.Cast<PRIVERIOEntity>().ToList();
            }
            else
                return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.STR_INCLUDE_LINE_ITEMS,
                        new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            int fileCount = 0;
            // fileCount is post-incremented, so the first chunk's file gets index 0, the next 1,
            // and so on.
            Split(entities).ForEach(entitiesPerFile => {
                ExportService.Manager.FileExporter.ExportToCSVFile<PurchaseOrderEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.STR_DALTEREN_CSV_FILE_NAME, m_entityType, fileCount++)), true, null);
            });
            // True is returned once every chunk is written; an exception from the exporter
            // propagates instead.
            return true;
        }
    }
}
