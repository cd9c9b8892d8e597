using ExportService;
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using static Dalteren.transactions.UI.WinUI.Constants.MigrationConstants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Exports sales orders within the ExportDetails date range, unchanged, to
    /// Exported_SalesOrder.csv in the migration folder.
    /// </summary>
    public class SalesOrderMigrationProcessor : MigrationProcessor
    {



        public SalesOrderMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.SalesOrder;
        }

        protected override List<PRIVERIOEntity> AdjustEntities( List<PRIVERIOEntity> entities )
        {
            // Returns an empty list when the fetch gave no results, since the base class
            // reads Count.
            return entities ?? new List<PRIVERIOEntity>();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both date bounds come from ExportDetails, with an empty text and an empty filter
            // collection.
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter( m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "", new ObservableCollection<FilterEntity>(), false );
        }

        protected override bool WriteIntoFile( List<PRIVERIOEntity> entities )
        {
            MappingConfig mappingConfig = this.GetMappingConfig();
            // Rows are mapped as SalesOrderEntity with the first default mapping for the session
            // country. The base class only calls this when at least one row remains.
            return FileExporter.ExportToCSVFile<SalesOrderEntity>(entities, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("Exported_{0}.csv", m_entityType)), true, null);
        }
    }
}
