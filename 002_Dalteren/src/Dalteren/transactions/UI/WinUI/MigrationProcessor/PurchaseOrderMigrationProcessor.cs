/*
 * Exports purchase orders within the ExportDetails date range. When the entity detail is the
 * purchase report, it keeps only orders that are neither fully received nor manually closed, and
 * then writes the remaining orders to a CSV file.
 */
using ExportService;
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using static Dalteren.transactions.UI.WinUI.Constants.Constants;
using static Dalteren.transactions.UI.WinUI.Constants.MigrationConstants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class PurchaseOrderMigrationProcessor : MigrationProcessor
    {
        public PurchaseOrderMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {

            m_entityType = PRIVERIO.EntityType.PurchaseOrder;
        }

        protected override List<PRIVERIOEntity> AdjustEntities( List<PRIVERIOEntity> entities )
        {
            // The filter applies only to the purchase report. Any other entity detail returns the
            // list unchanged, including null.
            if (m_exportDetails.EntityDetail.Name == PURCHASEREPORT)
            {
                if (entities == null)
                    return new List<PRIVERIOEntity>();

                // Every element must be a PurchaseOrderEntity, or Cast throws when ToList
                // enumerates it.
                List<PurchaseOrderEntity> results = entities.Cast<PurchaseOrderEntity>().ToList();
                // Case and surrounding spaces are ignored, so " TRUE " in either flag removes the
                // order. A null flag compares as not equal and keeps it.
                results.RemoveAll(x => x.IsFullyReceived?.ToLower().Trim() == "true" || x.IsManuallyClosed?.ToLower().Trim() == "true");
                return results.Cast<PRIVERIOEntity>().ToList();
            }

            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Unlike the OtherName and PriceLevel exports, this one is limited to the
            // ExportDetails start and end dates.
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter( m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "", new ObservableCollection<FilterEntity>(), false );

        }

        protected override bool WriteIntoFile( List<PRIVERIOEntity> entities )
        {
            MappingConfig mappingConfig = this.GetMappingConfig();
            return FileExporter.ExportToCSVFile<PurchaseOrderEntity>(entities, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("Exported_{0}.csv", m_entityType)), true, null);
        }

     }
}
