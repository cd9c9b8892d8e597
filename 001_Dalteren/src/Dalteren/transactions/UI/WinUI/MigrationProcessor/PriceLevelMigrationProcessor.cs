/*
 * Exports every price level, with no date limit and no changes, to a CSV file named after the
 * entity type in the migration folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using static Dalteren.Common.Constants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class PriceLevelMigrationProcessor : MigrationProcessor
    {
        public PriceLevelMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = Dalteren.PRIVERIO.EntityType.PriceLevel;
        }

        /// <summary>
        /// No filtering. A null list stays null, and the base handler then fails on Count and logs
        /// the error.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue, so the date range chosen in ExportDetails has no
            // effect here.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue,
                ENTITYFILTERCRITERIATYPE.ListID.ToString(), new ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig config = GetMappingConfig();
            // The path joins MigrationFolder with the enum name, giving PriceLevel.csv, and the
            // mapping comes from the base GetMappingConfig.
            return FileExporter.ExportToCSVFile<PriceLevelEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
