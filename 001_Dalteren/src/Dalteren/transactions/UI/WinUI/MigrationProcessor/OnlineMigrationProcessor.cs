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
