/*
 * Prepares account records for migration and writes them to CSV. AdjustEntities drops accounts of
 * type ACCOUNTS_RECEIVABLE, strips the hierarchy from every name and parent, orders the list with
 * OrderParentsFirst, and cuts descriptions to 100 characters. Each step casts the list to
 * AccountEntity, so an element of any other type makes the cast throw InvalidCastException.
 * WriteIntoFile wraps each account in a MigrationAccountEntity and writes one numbered CSV per
 * chunk returned by Split.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.MigrationEntities;
using ExportService.Filters;
using ExportService.Manager;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineAccountMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineAccountMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.Account;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            //Exclude 'ACCOUNTS_RECEIVABLE' accounts
            entities = ExcludeNonPostingAccounts(entities);

            //Handle parent-child relationship of accounts
            entities =  HandleParentChildRelationshipForAccount(entities);

            // Filtering runs first, so removed accounts are never renamed, ordered or truncated.
            entities = SetSupportedLengthForDescription(entities);
            return entities;
        }

        private List<PRIVERIOEntity> ExcludeNonPostingAccounts(List<PRIVERIOEntity> entities)
        {
            // A null list becomes an empty one, and the later steps pass that empty list on
            // unchanged.
            if (entities == null)
                return new List<PRIVERIOEntity>();

            List<AccountEntity> acctEntities = entities.Cast<AccountEntity>().ToList();

            // The comparison is exact and case-sensitive, so a type written in lower case or with
            // extra spaces is kept.
            acctEntities.RemoveAll(x=>x.AccountType == "ACCOUNTS_RECEIVABLE");

            // ToList above made a copy, so RemoveAll leaves the caller's list untouched.
            return acctEntities.Cast<PRIVERIOEntity>().ToList();
        }

        private List<PRIVERIOEntity> HandleParentChildRelationshipForAccount(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            List<AccountEntity> acctEntities = entities.Cast<AccountEntity>().ToList();

            //Remove hierarchy from account names
            acctEntities.ForEach(RemoveHierarchyFromAccountNameAndParent);

            //Handle parent child relationship: each account is keyed by its top-level parent and
            //ordered by depth, so every parent precedes its sub-accounts
            return OrderParentsFirst(acctEntities, x => x.Name, x => x.Parent);
        }

        private void RemoveHierarchyFromAccountNameAndParent(AccountEntity account)
        {
            // Name and parent are stripped the same way, so a child's Parent still matches its
            // parent's Name, the two keys given to OrderParentsFirst. The changes land on the
            // caller's AccountEntity objects, not on copies.
            account.Name = this.GetNameWithoutHierarchy(account.Name);
            account.Parent = this.GetNameWithoutHierarchy(account.Parent);
        }

        private List<PRIVERIOEntity> SetSupportedLengthForDescription(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            List<AccountEntity> acctEntities = entities.Cast<AccountEntity>().ToList();

            //restrict the account description to length 100
            acctEntities.ForEach(x => {
                // Null or empty descriptions are left as they are. A 150-character description
                // keeps its first 100 characters, and one of exactly 100 is kept whole.
                if (!string.IsNullOrEmpty(x.Description))
                    x.Description = x.Description.Length <= 100 ? x.Description : x.Description.Substring(0, 100);
            });

            return acctEntities.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue, so the export window in m_exportDetails plays no
            // part in the account query.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue,
                ESConstants.m_exportUserMode, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            //Get the converted entities(migration account entity)
            List<PRIVERIOEntity> migrationEntities = GetMigrationAccountEntities(entities);
            MappingConfig mappingConfig = GetMappingConfig();

            //Write the migrated account entities to csv files
            int fileCount = 0;
            // fileCount is post-incremented, so the first chunk gets suffix 0 and the next gets 1.
            // The results of ExportToCSVFile are not checked, and true is returned once every
            // chunk has been handed over.
            Split(migrationEntities).ForEach(entitiesPerFile =>
                FileExporter.ExportToCSVFile<MigrationAccountEntity>(entitiesPerFile, mappingConfig,
                Path.Combine(m_exportDetails.MigrationFolder,
                string.Format("Migration_{0}{1}.csv", m_entityType, fileCount++)), true));

            return true;
        }

        private List<PRIVERIOEntity> GetMigrationAccountEntities(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();

            // Each account becomes exactly one MigrationAccountEntity, in the same order.
            return entities.Cast<AccountEntity>().Select(x => new MigrationAccountEntity(x)).Cast<PRIVERIOEntity>().ToList();
        }
    }
}
