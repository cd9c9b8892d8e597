/*
 * Exports price levels unchanged, with no date range, to a CSV file in the migration folder.
 */
using ExportService;
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using static Dalteren.transactions.UI.WinUI.Constants.MigrationConstants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class PriceLevelMigrationProcessor : MigrationProcessor
    {



        public PriceLevelMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.PriceLevel;
        }

        /// <summary>
        /// Nothing is dropped or changed, and a null fetch result is passed on as null.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities( List<PRIVERIOEntity> entities )
        {
            return entities;

        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Ignores ExportDetails.StartDate and EndDate, so the export is not limited by date;
            // both ends are DateTime.MinValue.
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter( m_entityType, DateTime.MinValue, DateTime.MinValue, "", new ObservableCollection<FilterEntity>(), false );
        }



        protected override bool WriteIntoFile( List<PRIVERIOEntity> entities )
        {
            MappingConfig mappingConfig = this.GetMappingConfig();
            // Writes to MigrationFolder\Exported_PriceLevel.csv, mapped as PriceLevelEntity with
            // the first default mapping for the session country.
            return FileExporter.ExportToCSVFile<PriceLevelEntity>( entities, mappingConfig, Path.Combine( m_exportDetails.MigrationFolder, string.Format( "Exported_{0}.csv", m_entityType ) ), true, null );
        }
    }
}
