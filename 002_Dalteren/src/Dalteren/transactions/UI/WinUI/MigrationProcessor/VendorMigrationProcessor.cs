/*
 * Exports vendors to a single CSV file for migration and passes the fetched entities through
 * unchanged. Unlike the dated processors, it passes no real period to the query filter. The rows
 * are written as VendorEntity to a file in the migration folder that is named after the entity
 * type.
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
    public class VendorMigrationProcessor : MigrationProcessor
    {
        public VendorMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Vendor;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // new DateTime() equals DateTime.MinValue, so both ends of the range are the minimum
            // date and the export's StartDate and EndDate are not used.
            return ESConstants.GetQBQueryFilter(m_entityType, new System.DateTime(), new System.DateTime(), "ReportGroup", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            return FileExporter.ExportToCSVFile<VendorEntity>(entities, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
