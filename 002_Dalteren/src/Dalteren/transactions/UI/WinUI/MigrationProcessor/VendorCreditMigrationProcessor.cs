/*
 * Exports vendor credits to one CSV file for migration and leaves the fetched entities unchanged.
 * The query filter uses the StartDate and EndDate of the shared export details without shifting
 * them. The rows are written as VendorCreditEntity to a file in the migration folder that is named
 * after the entity type.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class VendorCreditMigrationProcessor : MigrationProcessor
    {
        public VendorCreditMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.VendorCredit;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "ReportGroup", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            // The exporter's result is returned directly, so a failed export is reported as false.
            return FileExporter.ExportToCSVFile<VendorCreditEntity>(entities, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
