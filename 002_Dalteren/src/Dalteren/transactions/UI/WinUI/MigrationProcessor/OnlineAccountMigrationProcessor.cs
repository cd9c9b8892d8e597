/*
 * Prepares the chart of accounts for an online migration and writes it out as CSV. AdjustEntities
 * runs three passes over the fetched list in a fixed order: it drops non-posting accounts, then
 * strips the hierarchy from names and parents and puts parents ahead of children, then caps
 * descriptions at 100 characters. WriteIntoFile wraps each account in a MigrationAccountEntity,
 * splits the list into batches and writes each batch to its own numbered file in the migration
 * folder.
 */
using ExportService.Filters;
using GalaSoft.MvvmLight.Messaging;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExportService.Manager;
using Dalteren.transactions.UI.WinUI.MigrationEntities;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineAccountMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineAccountMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Account;
        }
        /// <summary>
        /// Exclusion runs first, so the ordering pass only sees accounts that will be kept. Each
        /// pass turns a null list into an empty one, so null input comes back empty.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            entities = ExcludeNonPostingAccounts(entities);
            entities = HandleParentChildRelationshipForAccount(entities);
            entities = SetSupportedLengthForDescription(entities);
            return entities;
        }
        private List<PRIVERIOEntity> ExcludeNonPostingAccounts(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            // Cast throws InvalidCastException if any element is not an AccountEntity, so this
            // processor needs a list that holds accounts only.
            var accounts = entities.Cast<AccountEntity>().ToList();
            accounts.RemoveAll(x => x.AccountType == QBConstants.NON_POSTING_ACCOUNT_TYPE);
            return accounts.Cast<PRIVERIOEntity>().ToList();
        }
        private List<PRIVERIOEntity> HandleParentChildRelationshipForAccount(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            var accounts = entities.Cast<AccountEntity>().ToList();
            accounts.ForEach((account) =>
            {
                // The accounts are the same objects as those in the input list, so Name and Parent
                // are changed in place and not on copies.
                account.Name = GetNameWithoutHierarchy(account.Name);
                account.Parent = GetNameWithoutHierarchy(account.Parent);
            });

            // Each account is grouped under its top ancestor's name, or its own name if it has none.
            // Within a group shallower levels sort first, so the parent (Parent null) leads. For
            // example, Bank, then Bank with parent Assets, sit in the groups "Bank" and "Assets"
            // respectively.
            return OrderParentsFirst(accounts, x => x.Name, x => x.Parent);
        }

        private List<PRIVERIOEntity> SetSupportedLengthForDescription(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            var accounts = entities.Cast<AccountEntity>().ToList();
            accounts.ForEach((x) =>
            {
                // Null and empty descriptions are left alone. Longer ones keep their first 100
                // characters: a 130-character description becomes 100 characters, and an
                // 80-character one stays as it is.
                if (!string.IsNullOrEmpty(x.Description))
                    x.Description = x.Description.Length <= 100 ? x.Description : x.Description.Substring(0, 100);
            });

            return accounts.Cast<PRIVERIOEntity>().ToList();
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue and the last flag is false, so no real period is
            // passed for accounts.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, "ReportGroup", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var entitiesForMigration = GetMigrationAccountEntities(entities);
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            // fileCount goes up by one after each use, so each batch gets the entity type followed
            // by 0, 1, 2 and so on; three batches give names ending in 0.csv, 1.csv and 2.csv. The
            // method returns true whatever the exports return.
            Split(entitiesForMigration).ForEach(entitiesPerFile => FileExporter.ExportToCSVFile<MigrationAccountEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}{1}.csv", m_entityType, fileCount++)), true));
            return true;
        }

        private List<PRIVERIOEntity> GetMigrationAccountEntities(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            return entities.Cast<AccountEntity>().Select(x => new MigrationAccountEntity(x)).ToList().Cast<PRIVERIOEntity>().ToList();
        }
    }
}
