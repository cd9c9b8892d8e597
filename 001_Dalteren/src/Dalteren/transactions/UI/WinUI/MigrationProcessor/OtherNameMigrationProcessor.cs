/*
 * Exports OtherName records, unchanged, to a CSV file in the migration folder, using the base
 * class's job flow and mapping lookup.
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
    public class OtherNameMigrationProcessor : MigrationProcessor
    {
        public OtherNameMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = Dalteren.PRIVERIO.EntityType.OtherName;
        }

        /// <summary>
        /// Returns the input as it is, so a null fetch result reaches the base handler's Count read
        /// and ends in its logged-exception path.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Passing DateTime.MinValue for both dates leaves ExportDetails.StartDate and EndDate
            // unused for this type.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue,
                ENTITYFILTERCRITERIATYPE.ListID.ToString(), new ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig config = GetMappingConfig();
            // The file name is the enum name, so this writes OtherName.csv. The base class does
            // not use the returned bool.
            return FileExporter.ExportToCSVFile<OtherNameEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
