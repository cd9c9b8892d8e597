using System.Collections.Generic;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.IO;
using DalteRen.ExternalStore.Executor;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Account Migration Processor
    /// </summary>
    public class AccountMigrationProcessor : MigrationProcessor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exportDetails">Export Details</param>
        public AccountMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // Fixes the entity type so the query filter and output file name both refer to
            // accounts.
            this.m_entityType = EntityType.Account;
        }

        /// <summary>
        /// Adjust entities starts here
        /// </summary>
        /// <param name="entities">Entities</param>
        /// <returns>Result entities</returns>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Non-posting accounts are dropped before export, so they never reach the import file.
            entities = ExcludeNonPostingAccounts(entities);
            return entities;
        }

        private List<PRIVERIOEntity> ExcludeNonPostingAccounts(List<PRIVERIOEntity> entities)
        {
            // A null input gives an empty list, so the export step always receives a list.
            if(entities == null)
                return new List<PRIVERIOEntity>();

            // Cast throws InvalidCastException if any entity is not an AccountEntity; this
            // processor assumes account entities only.
            var list = entities.Cast<AccountEntity>().ToList();
            // Exact, case-sensitive match: an AccountType of "nonposting" would be kept.
            list.RemoveAll(x => x.AccountType == "NonPosting");
            return list.Cast<PRIVERIOEntity>().ToList();
        }

        /// <summary>
        /// Query Filter to query the data
        /// </summary>
        /// <returns>Query Filter</returns>
        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue with no filters, so every account is requested
            // regardless of date.
            return ESConstants.GetQBQueryFilter(m_entityType, System.DateTime.MinValue, System.DateTime.MinValue, string.Empty,
                                                      new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        /// <summary>
        /// Write entities into file.
        /// </summary>
        /// <param name="entities">Entities</param>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = this.GetMappingConfig();
            // The file is named after the entity type, e.g. Cytenor_Import_Account.iif in
            // MigrationFolder; the final argument is passed as true.
            return FileExporter.ExportToCSVFile<AccountEntity>(entities, mappingConfig, Path.Combine(this.m_exportDetails.MigrationFolder, string.Format("Cytenor_Import_{0}.iif", this.m_entityType)), true);
        }
    }
}
