/*
 * Exports item payment records for migration without altering them. AdjustEntities hands the list
 * back as is, and the query filter asks for active records with MinValue for both dates.
 * WriteIntoFile then writes each batch from Split to its own numbered CSV in the migration folder.
 */
using System;
using System.Collections.Generic;
using ExportService.Filters;
using ExportService.Manager;
using DalteRen.ExternalStore.Executor;
using Quartz.Impl.Triggers;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.Mapping;
using System.IO;
using Dalteren.PRIVERIO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineItemPaymentMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineItemPaymentMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.ItemPayment;
        }

        /// <summary>
        /// The same list instance is returned, so a null input stays null here, unlike the item
        /// processors, which substitute an empty list.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, "Active", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            int fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<ItemPaymentEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("Exported_{0}_{1}.csv", m_entityType, fileCount++)), true);

            });
            // There is no exception handling, so an exporter failure propagates instead of
            // yielding false.
            return true;
        }
    }
}
