/*
 * Exports vendors for online migration as CSV files through the OnlineMigrationProcessor steps,
 * with entities passed along unchanged. Unlike a date-bounded export, the query filter is given
 * DateTime.MinValue for both dates rather than the export's range. Split chunks are written as
 * numbered files in the migration folder.
 */
using System;
using ImportService;
using System.Collections.Generic;
using System.IO;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using ExportService;
using ExportService.Filters;


namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineVendorMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineVendorMigrationProcessor(ExportDetails exportDetails) : base(exportDetails) 
        {
            m_entityType = EntityType.Vendor;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // With both dates fixed at DateTime.MinValue, m_exportDetails.StartDate and EndDate
            // have no effect on the vendor query.
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, ExportConstants.COMMON_ONLINE_REALM, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();

            int fileCount = 0;
            // Each chunk gets the next index from fileCount, giving Vendor_export_0.csv for the
            // first chunk; the method returns true only if no export call throws.
            Split(entities).ForEach(entitiesPerFile => FileExporter.ExportToCSVFile<VendorEntity>(entitiesPerFile, mappingConfig, System.IO.Path.Combine(m_exportDetails.MigrationFolder, string.Format(@"{0}_export_{1}.csv", m_entityType, fileCount++)), true));

            return true;
        }
    }
}
