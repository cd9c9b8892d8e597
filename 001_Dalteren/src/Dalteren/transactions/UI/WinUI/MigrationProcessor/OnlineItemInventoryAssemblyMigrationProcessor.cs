/*
 * Prepares item inventory assembly records for migration and writes them to CSV. AdjustEntities
 * clears the three quantity fields on each record, and GetQueryFilter asks for active records with
 * MinValue for both dates. WriteIntoFile then exports the adjusted records in the batches produced
 * by Split, one numbered CSV per batch in the migration folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExportService.Filters;
using ExportService.Manager;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.Mapping;
using System.IO;
using Dalteren.PRIVERIO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineItemInventoryAssemblyMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineItemInventoryAssemblyMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.ItemInventoryAssembly;
        }

        /// <summary>
        /// A null list yields an empty list, and any entry that is not an ItemAssemblyEntity makes
        /// Cast throw. Cast keeps the same object references, so the caller's entities are changed
        /// too.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();
            List<ItemAssemblyEntity> list = entities.Cast<ItemAssemblyEntity>().ToList();
            list.ForEach(x =>
            {
                x.QuantityOnHand = null;
                x.QuantityOnOrder = null;
                x.QuantityOnSalesOrder = null;
            });
            return list.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, "Active", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            int fileCount = 0;
            // fileCount++ is a post-increment, so the first batch gets suffix 0, the next 1, and
            // so on.
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<ItemAssemblyEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("Exported_{0}_{1}.csv", m_entityType, fileCount++)), true);
            });
            return true;
        }
    }
}
