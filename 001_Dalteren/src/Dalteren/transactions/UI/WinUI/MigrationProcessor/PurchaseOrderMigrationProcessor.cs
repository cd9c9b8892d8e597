/*
 * Exports purchase orders in the ExportDetails date range to PurchaseOrder.csv, and can keep only
 * open orders.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using static Dalteren.Common.Constants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class PurchaseOrderMigrationProcessor : MigrationProcessor
    {
        public PurchaseOrderMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = Dalteren.PRIVERIO.EntityType.PurchaseOrder;
        }


        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Filtering applies only when the selected entity detail name equals
            // OPEN_PURCHASE_ORDER. Any other choice returns the list unchanged, null included.
            if (m_exportDetails.EntityDetail.Name == AppConstants.OPEN_PURCHASE_ORDER)
            {
                // For the open-orders choice, a null fetch becomes an empty list, so the base
                // handler counts zero and writes no file.
                if (entities == null)
                {
                    return new List<PRIVERIOEntity>();
                }
                List<PurchaseOrderEntity> results = entities.Cast<PurchaseOrderEntity>().ToList();
                // The comparison ignores case and surrounding spaces, so " True " on either flag
                // removes the order. A null flag keeps the order, because the null-conditional
                // yields null.
                results.RemoveAll(x => x.IsFullyReceived?.ToLower().Trim() == "true" || x.IsManuallyClosed?.ToLower().Trim() == "true");
                return results.Cast<PRIVERIOEntity>().ToList();
            }

            return entities;
        }


        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate,
                ENTITYFILTERCRITERIATYPE.ListID.ToString(), new ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig config = GetMappingConfig();
            // The enum name gives the file name PurchaseOrder.csv.
            return FileExporter.ExportToCSVFile<PurchaseOrderEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
