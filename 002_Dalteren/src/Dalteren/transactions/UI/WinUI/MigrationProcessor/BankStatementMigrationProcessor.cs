using System.Collections.Generic;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.ViewModel;
using ExportService.Filters;
using Dalteren.Mapping;
using ExportService.Manager;
using System.IO;
using DalteRen.ExternalStore.Executor;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Exports bank statement entries that fall within the export's date range.
    /// </summary>
    public class BankStatementMigrationProcessor : MigrationProcessor
    {
        public BankStatementMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // The entity type sets both the query and the output file name.
            this.m_entityType = EntityType.BankStatement;
        }

        /// <summary>
        /// Adjust entities starts here
        /// </summary>
        /// <param name="entities">Entities</param>
        /// <returns>Result entities</returns>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Entries pass through unchanged; nothing is filtered or reordered.
            return entities;
        }

        /// <summary>
        /// Query Filter to query the data
        /// </summary>
        /// <returns>Query Filter</returns>
        protected override QBQueryFilter GetQueryFilter()
        {
            // Unlike accounts, the query is bounded by StartDate and EndDate from the export
            // details.
            return ESConstants.GetQBQueryFilter(this.m_entityType, this.m_exportDetails.StartDate, this.m_exportDetails.EndDate, string.Empty,
                                                      new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        /// <summary>
        /// Write entities into file.
        /// </summary>
        /// <param name="entities">Entities</param>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = this.GetMappingConfig();
            // Writes to Cytenor_Import_BankStatement.iif in MigrationFolder and returns the
            // exporter's success flag.
            return FileExporter.ExportToCSVFile<BankStatementEntity>(entities, mappingConfig, Path.Combine(this.m_exportDetails.MigrationFolder, string.Format("Cytenor_Import_{0}.iif", this.m_entityType)), true);
        }

    }
}
