/*
 * Exports sales orders within ExportDetails.StartDate and EndDate to SalesOrder.csv in the
 * migration folder, with no adjustment of the fetched records.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using static Dalteren.Common.Constants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class SalesOrderMigrationProcessor : MigrationProcessor
    {
        public SalesOrderMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = Dalteren.PRIVERIO.EntityType.SalesOrder;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Returns the input unchanged. A null fetch result stays null, and the base handler's
            // Count read then throws and is logged.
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
            // The mapping comes from the base GetMappingConfig, which may reopen the QB connection
            // that the handler closed just before this call.
            return FileExporter.ExportToCSVFile<SalesOrderEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
