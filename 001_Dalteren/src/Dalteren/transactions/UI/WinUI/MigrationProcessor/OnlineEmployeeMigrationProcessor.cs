/*
 * Exports employee records from the online source into CSV files in the migration folder, as one
 * of the per-entity-type processors built on OnlineMigrationProcessor. The constructor fixes the
 * entity type. GetQueryFilter supplies a query with no date range. AdjustEntities passes the
 * records through unchanged. WriteIntoFile writes each chunk produced by Split to its own numbered
 * file.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineEmployeeMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineEmployeeMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.Employee;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue, so employee queries ignore the StartDate and
            // EndDate of the export details.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, "_fromOnlineMigration", new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            // Each chunk from Split becomes one file named after the entity type and a counter
            // starting at 0, such as Employee_0.csv and then Employee_1.csv. The post-increment
            // keeps the numbering in chunk order.
            Split(entities).ForEach(entitiesPerFile => { FileExporter.ExportToCSVFile<EmployeeEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", m_entityType, fileCount++)), true); });
            // Returns true once every chunk is written; an exception from an export propagates
            // instead.
            return true;
        }
    }
}
