/*
 * Exports classes in an online migration. Unlike the other processors, the query ignores the
 * export's date range. Entities pass through unchanged, and WriteIntoFile writes each group from
 * Split to a numbered ClassEntity CSV file in the migration folder, using the same zero-based file
 * counter as the other processors.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineClassMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineClassMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Class;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // DateTime.MinValue is passed for both the start and end dates instead of the values
            // in the export details, so the chosen export range does not reach this query.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, ESConstants.ServiceDate, new ObservableCollection<FilterEntity>() ,false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();

            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // File names join the entity type and a counter starting at zero, for example
                // Class0.csv.
                FileExporter.ExportToCSVFile<ClassEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}{1}.csv", m_entityType, fileCount++)), true, null);
            });
            return true;
        }
    }
}
