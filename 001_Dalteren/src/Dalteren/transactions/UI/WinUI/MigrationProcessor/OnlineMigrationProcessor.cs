using System;
using System.Collections.Generic;
using System.Linq;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Base for processors that write CSV files for the online service; sets the export type to
    /// "Online".
    /// </summary>
    public abstract class OnlineMigrationProcessor : MigrationProcessor
    {
        protected OnlineMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_exportSettings.Type = "Online";
        }

        protected override MappingConfig GetMappingConfig()
        {
            // Takes the first default mapping for the session's country and this entity type; null
            // if none is defined.
            return MappingFactory.GetMigrationQBODefaultMapping(QBService.QBSessionManager.Country, m_entityType, null).FirstOrDefault();
        }

        /// <summary>
        /// Keeps only the last segment of a colon-separated name, e.g. "Parent:Child:Leaf" gives
        /// "Leaf". Null or empty is returned as is.
        /// </summary>
        protected string GetNameWithoutHierarchy(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return name;
            }

            return name.Split(':').Last();
        }

        /// <summary>
        /// Orders records so that every parent comes before its children: each record is keyed by
        /// its top-level ancestor's name, which groups each family, and ordered by depth within it.
        /// For example, with A, A's child B and B's child C, the order is A, B, C.
        /// </summary>
        protected static List<PRIVERIOEntity> OrderParentsFirst<T>(List<T> records, Func<T, string> name, Func<T, string> parent) where T : PRIVERIOEntity
        {
            var parentByName = records.Where(x => name(x) != null).GroupBy(name).ToDictionary(g => g.Key, g => parent(g.First()));
            return records.Select(x => { int depth; var key = GetRootName(name(x), parent(x), parentByName, out depth); return new { key, depth, item = x }; })
                .OrderBy(x => x.key).ThenBy(x => x.depth)
                .Select(x => x.item).Cast<PRIVERIOEntity>().ToList();
        }

        /// <summary>
        /// Walks up the parent names from a record's parent and returns its top-level name, with
        /// depth set to the number of levels above it (0 for a record without a parent).
        /// </summary>
        private static string GetRootName(string name, string parent, Dictionary<string, string> parentByName, out int depth)
        {
            depth = 0;
            // A loop of names (such as a sub-customer named as its parent) stops after as many
            // steps as there are names.
            while (parent != null && depth <= parentByName.Count)
            {
                depth++;
                name = parent;
                if (!parentByName.TryGetValue(name, out parent)) break;
            }
            return name;
        }

        /// <summary>
        /// Packs whole Id groups into batches of at most 3000 records, in group order. A group is
        /// never split, so a single group larger than 3000 becomes one oversized batch. Example:
        /// groups of 2000, 900 and 200 give batches of 2900 and 200.
        /// </summary>
        protected List<List<PRIVERIOEntity>> Split(List<PRIVERIOEntity> entities)
        {
            var batch = new List<List<PRIVERIOEntity>>();

            var txnOrLists = GroupTxnOrList(entities); 
            var txnOrListscount = txnOrLists.Count();
            var entitiesPerBatch = new List<PRIVERIOEntity>();
            int i = 0;
            while (i < txnOrListscount) {
                entitiesPerBatch = new List<PRIVERIOEntity>();
                // The do-while always takes at least one group, so every batch is non-empty and
                // the loop always advances even when a group exceeds the limit.
                do {
                    var currentTxnOrLists = txnOrLists.ElementAt(i++); 
                    entitiesPerBatch.AddRange(currentTxnOrLists);
                }while(i < txnOrListscount && entitiesPerBatch.Count + txnOrLists.ElementAt(i).Count <= 3000);

                batch.Add(entitiesPerBatch);
            }
            return batch;
        }

        //Group the entities by Id so that entries with the same Id are written to the same file.
        private IEnumerable<List<PRIVERIOEntity>> GroupTxnOrList(List<PRIVERIOEntity> list)
        {
            return (from entity in list
                    group entity by entity.Id into g
                    select g.ToList()).ToList();
        }
    }
}
