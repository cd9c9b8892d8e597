/*
 * Exports vendor credits for online migration as CSV by supplying the OnlineMigrationProcessor
 * steps for EntityType.VendorCredit. AdjustEntities returns the list untouched, and the query
 * filter uses the export's start and end dates with an empty extra-filter collection. Each chunk
 * from Split becomes one file in the migration folder.
 */
using System.Collections.Generic;
using System.IO;
using ImportService;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using ExportService;
using ExportService.Filters;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineVendorCreditMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineVendorCreditMigrationProcessor(ExportDetails exportDetails) : base(exportDetails) 
        {
            m_entityType = EntityType.VendorCredit;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, ExportConstants.COMMON_ONLINE_REALM, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();

            int fileCount = 0;
            // The counter is captured by the lambda and increments per chunk, naming files
            // VendorCredit_export_0.csv, VendorCredit_export_1.csv and so on. Rerunning into the
            // same folder reuses those names.
            Split(entities).ForEach(entitiesPerFile => FileExporter.ExportToCSVFile<VendorCreditEntity>(entitiesPerFile, mappingConfig, System.IO.Path.Combine(m_exportDetails.MigrationFolder, string.Format(@"{0}_export_{1}.csv", m_entityType, fileCount++)), true));

            return true;
        }
    }
}
