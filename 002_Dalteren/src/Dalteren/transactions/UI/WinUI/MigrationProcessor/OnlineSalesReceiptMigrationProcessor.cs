/*
 * Exports sales receipts for an online migration using OnlineMigrationProcessor's hooks. The query
 * takes records whose modified date falls between the export's start and end dates, and
 * AdjustEntities keeps them as they are. WriteIntoFile then writes each group from Split to its
 * own numbered CSV file under the migration folder.
 */
using ExportService.Manager;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using ExportService.Filters;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineSalesReceiptMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineSalesReceiptMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.SalesReceipt;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Sales receipts need no adjustment; null is returned as null.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // The range is matched against the modified date, with no additional filter entities.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate,
                m_exportDetails.EndDate, DalteRen.ExternalStore.Executor.ESConstants.QueryDateRangeModifiedDate,
                new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = this.GetMappingConfig();
            var fileCount = 0;
            // Groups are written in the order Split returns them, the first to index 0 and each
            // later one to the next index.
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<SalesReceiptEntity>(entitiesPerFile, mappingConfig, System.IO.Path.Combine(this.m_exportDetails.MigrationFolder, string.Format(@"QuickBooks-Exported-{0}-{1}.csv", this.m_entityType,
               fileCount++)), true);
            });

            // No result from the exporter is checked before returning true.
            return true;
        }
    }
}
