/*
 * Adapts the base MigrationProcessor for account records by overriding its hooks. The constructor
 * sets the entity type, and GetQueryFilter requests accounts with no date range and no extra
 * filters. AdjustEntities removes every account whose AccountType is "POS". WriteIntoFile exports
 * what remains as a CSV file in the migration folder, named after the entity type.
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
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class AccountMigrationProcessor : MigrationProcessor
    {
        public AccountMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            this.m_entityType = EntityType.Account;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            entities = ExcludeNonPostingAccounts(entities);
            return entities;
        }

        private List<PRIVERIOEntity> ExcludeNonPostingAccounts(List<PRIVERIOEntity> entities)
        {
            if (entities is null)
            {
                // A null input becomes an empty list, so the caller always gets a non-null list
                // back.
                return new List<PRIVERIOEntity>();
            }

            // Every element must be an AccountEntity, or Cast throws InvalidCastException when
            // ToList enumerates it. Because this is a new list, RemoveAll leaves the caller's list
            // unchanged.
            var list = entities.Cast<AccountEntity>().ToList();
            list.RemoveAll(x => x.AccountType == "POS");
            return list.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue, unlike the bank statement query, which passes the
            // export's date range.
            var queryFilter = ESConstants.GetQBQueryFilter(this.m_entityType, DateTime.MinValue, DateTime.MinValue, string.Empty, new ObservableCollection<FilterEntity>(), false);
            return queryFilter;
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingSettings = GetMappingConfig();

            // The file name is the entity type's string form followed by ".csv", placed in the
            // configured migration folder.
            var filePath = Path.Combine(this.m_exportDetails.MigrationFolder, string.Format("{0}.csv", this.m_entityType));

            var isWritten = FileExporter.ExportToCSVFile<AccountEntity>(entities, mappingSettings, filePath, applyHideExport: true);

            return isWritten;
        }
    }
}
