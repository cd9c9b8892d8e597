/*
 * Reshapes item records for an online migration and writes them to CSV. AdjustEntities runs five
 * steps in a fixed order: it copies the COGS account into the expense account, clears quantities,
 * strips hierarchy from names and orders parents first, exports inventory parts to a separate
 * ItemInventory.csv, and finally retypes everything except non-inventory parts as Service.
 * WriteIntoFile then exports the adjusted list as numbered batch files. It uses the same
 * active-only, MinValue-dated query filter as the assembly and payment processors.
 */
using ExportService.Filters;
using ExportService.Manager;
using Quartz.Util;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineItemMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineItemMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.Item;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            entities = SetCOGSAccountForItems(entities);
            entities = ClearQuantitiesForItems(entities);
            entities = HandleParentChildRelationshipForItem(entities);
            // This step must run before ChangeTypeForItems. Once types are rewritten, an
            // "Inventory Part" item would read as Service and the separate inventory file would be
            // empty. Inventory items also stay in the list and reach the main export.
            HandleInventoryItem(entities);
            entities = ChangeTypeForItems(entities);
            return entities;
        }

        private List<PRIVERIOEntity> SetCOGSAccountForItems(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();
            List<ItemEntity> list = entities.Cast<ItemEntity>().ToList();
            list.ForEach(x =>
            {
                // ExpenseAccount is overwritten unconditionally, so a null COGSAccount leaves
                // ExpenseAccount null as well.
                x.ExpenseAccount = x.COGSAccount;
            });
            return list.Cast<PRIVERIOEntity>().ToList();

        }

        private List<PRIVERIOEntity> ClearQuantitiesForItems(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();
            List<ItemEntity> list = entities.Cast<ItemEntity>().ToList();
            list.ForEach(x =>
            {
                x.QuantityOnHand = null;
                x.QuantityOnOrder = null;
                x.QuantityOnSalesOrder = null;
            });
            return list.Cast<PRIVERIOEntity>().ToList();
        }

        private List<PRIVERIOEntity> ChangeTypeForItems(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();
            List<ItemEntity> list = entities.Cast<ItemEntity>().ToList();
            list.ForEach(x =>
            {
                // Only the exact string "NonInventoryParts" is kept. Any other value, including
                // "Inventory Part" and null, becomes the Service enum name.
                if (x.ItemType != "NonInventoryParts")
                    x.ItemType = ItemType.Service.ToString();
            });
            return list.Cast<PRIVERIOEntity>().ToList();
        }

        private List<PRIVERIOEntity> HandleParentChildRelationshipForItem(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
                return new List<PRIVERIOEntity>();
            List<ItemEntity> list = entities.Cast<ItemEntity>().ToList();
            list.ForEach(item =>
            {
                // Name and Parent go through the same conversion, so the keys handed to
                // OrderParentsFirst match each other.
                item.Name = GetNameWithoutHierarchy(item.Name);
                item.Parent = GetNameWithoutHierarchy(item.Parent);
            });
            // Every parent precedes its children.
            return OrderParentsFirst(list, x => x.Name, x => x.Parent);
        }

        private void HandleInventoryItem(List<PRIVERIOEntity> entities)
        {
            if (entities != null)
            {
                // Compared against "Inventory Part", the type the export gives inventory items.
                var inventoryItems = entities.Cast<ItemEntity>().Where(x => x.ItemType == "Inventory Part");
                // An empty match writes no file, so ItemInventory.csv only appears when at least
                // one inventory part exists.
                if (inventoryItems.Count() > 0)
                {
                    // FirstOrDefault takes the first mapping returned for the session's country
                    // and the ItemInventory type, or null if there is none.
                    var mappingConfig = Mapping.MappingFactory.GetMigrationQBODefaultMapping(QBService.QBSessionManager.Country, EntityType.ItemInventory, null).FirstOrDefault();

                    //Do the Inventory Item export here.
                    FileExporter.ExportToCSVFile<ItemEntity>(inventoryItems.Cast<PRIVERIOEntity>().ToList(), mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, "ItemInventory.csv"), true);
                }
            }
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, "Active", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            int fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // Records are exported as ItemEntity with the mapping from GetMappingConfig, and
                // batch files are numbered from 0 by the post-incremented fileCount.
                FileExporter.ExportToCSVFile<ItemEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("Exported_{0}_{1}.csv", m_entityType, fileCount++)), true);
            });
            return true;
        }
    }
}
