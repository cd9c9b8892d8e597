/*
 * Supplies the estimate-specific parts of a MigrationProcessor export: the entity type, a query
 * filter bounded by the export's start and end dates on the modified-date field, a pass-through
 * adjustment step and a CSV write typed to EstimateEntity. The entity type set in the constructor
 * feeds both the filter and the output file name.
 */
using ExportService.Manager;
using ExportService.Filters;
using log4net;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Exports estimates changed within the chosen date range to Estimate.csv in the migration
    /// folder.
    /// </summary>
    public class EstimateMigrationProcessor : MigrationProcessor
    {
        public EstimateMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // m_entityType is declared in the base class; both GetQueryFilter and WriteIntoFile
            // read it, so it has to be set here.
            m_entityType = EntityType.Estimate;
        }

        protected override List<Dalteren.Mapping.PRIVERIOEntity> AdjustEntities(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            // Estimates need no change before writing, so the same list is returned as received,
            // null included.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // The empty FilterEntity collection adds no conditions beyond the date range.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate,
                ESConstants.DATE_MODIFIED, new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            MappingConfig config = GetMappingConfig();
            // The file name comes from the entity type, so the estimate type gives
            // Estimate.csv.
            return FileExporter.ExportToCSVFile<EstimateEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, String.Format("{0}.csv", m_entityType)),
                true
            );
        }
    }
}
