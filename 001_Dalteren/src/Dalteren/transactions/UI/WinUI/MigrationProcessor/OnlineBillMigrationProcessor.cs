/*
 * Exports bills in an online migration and fills in any blank bill number before the entities are
 * written. The constructor sets the entity type, and GetQueryFilter bounds the query by the export
 * start and end dates. WriteIntoFile splits the adjusted list and writes each part to its own
 * numbered CSV file in the migration folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineBillMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineBillMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Bill;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
            {
                // A null input becomes an empty list, so the later steps always receive a list.
                return new List<PRIVERIOEntity>();
            }
            // Every entity must be a BillEntity, because Cast throws InvalidCastException
            // otherwise.
            var bills = entities.Cast<BillEntity>().ToList();
            // The bill objects are changed in place, so the caller's objects change too. For
            // example, a bill with an empty Number and Id 145 leaves with Number 145.
            bills.ForEach(x => { if (string.IsNullOrEmpty(x.Number)) { x.Number = x.Id; } });
            return bills.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, ESConstants.ServiceDate, new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();

            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // The post-increment gives the first file suffix 0, so the files are named like
                // Bill0.csv, then Bill1.csv.
                FileExporter.ExportToCSVFile<BillEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}{1}.csv", m_entityType, fileCount++)), true, null);
            });

            return true;
        }
    }
}
