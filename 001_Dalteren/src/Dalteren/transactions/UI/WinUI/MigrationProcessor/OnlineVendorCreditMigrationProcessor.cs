/*
 * Exports vendor credit entities for an online migration. It passes entities through unchanged,
 * queries by the export's start and end dates on the modified-on column with no extra filters, and
 * writes each list from Split to a numbered CSV file such as VendorCredit-0.csv in the migration
 * folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using DalteRen.ExternalStore.Executor;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineVendorCreditMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineVendorCreditMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.VendorCredit;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate,
                WinUIConstants.MODIFIED_ON_COLUMN, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile => FileExporter.ExportToCSVFile<VendorCreditEntity>(entitiesPerFile, mappingConfig,
                System.IO.Path.Combine(m_exportDetails.MigrationFolder, $@"{m_entityType}-{fileCount++}.csv")));
            // The export calls' return values are not combined, so this is reached and true
            // returned once every list has been handed to the exporter.
            return true;
        }
    }
}
