/*
 * Writes classes to a CSV file in the migration folder. The query is built from DateTime.MinValue
 * rather than the export's dates, the list passes through unchanged, and WriteIntoFile writes
 * ClassEntity rows.
 */
using Dalteren.transactions.UI.WinUI.Helpers;
using System;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class ClassMigrationProcessor : MigrationProcessor
    {
        public ClassMigrationProcessor(ViewModel.ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.Class;
        }

        protected override List<Mapping.PRIVERIOEntity> AdjustEntities(List<Mapping.PRIVERIOEntity> entities)
        {
            // Returns the list as it was received, including a null list.
            return entities;
        }

        protected override ExportService.Filters.QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue, so changing StartDate or EndDate in the export
            // details has no effect on this query.
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, Constants.EXPORT, new System.Collections.ObjectModel.ObservableCollection<ExportService.Filters.FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<Mapping.PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            return ExportService.Manager.FileExporter.ExportToCSVFile<Dalteren.Mapping.ClassEntity>(entities,
              mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.ENTITY_FILE_NAME_FORMAT, m_entityType)), true);
        }
    }
}
