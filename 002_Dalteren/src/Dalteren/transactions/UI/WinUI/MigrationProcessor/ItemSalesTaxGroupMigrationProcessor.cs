/*
 * Prepares item sales tax groups for a CSV migration file. The list from AdjustEntities is kept as
 * it is. GetQueryFilter asks for the sales tax group type with both dates set to
 * DateTime.MinValue, and WriteIntoFile writes the list as ItemSalesTaxGroupEntity rows.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class ItemSalesTaxGroupMigrationProcessor : MigrationProcessor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exportDetails"></param>
        public ItemSalesTaxGroupMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            // ItemMigrationProcessor drops items named like sales tax groups. This type value
            // sends these entries to their own file, named with "ItemSalesTaxGroup".
            m_entityType = EntityType.ItemSalesTaxGroup;
        }

        /// <summary>
        /// To exclude specific objects from the list
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // The list is not filtered, and a null list is returned as null.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // The export's StartDate and EndDate are left out, and the filter collection is new
            // and empty.
            var queryFilter = ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, UserSessionInfo.InternalCompanyId, new ObservableCollection<FilterEntity>(), false);
            return queryFilter;
        }

        /// <summary>
        /// To write the entities into the file
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();

            // The file name is Print_File formatted with "ItemSalesTaxGroup", placed in the
            // migration folder.
            string migrationFilePath = Path.Combine(m_exportDetails.MigrationFolder, string.Format(TransactionsConstants.Print_File, m_entityType.ToString()));

            return FileExporter.ExportToCSVFile<ItemSalesTaxGroupEntity>(entities, mappingConfig, migrationFilePath, true);
        }
    }
}
