using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Represents the migration processor instance of Item receipt transaction
    /// </summary>
    public class ItemReceiptMigrationProcessor : MigrationProcessor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exportDetails"></param>
        public ItemReceiptMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            // Drives the filter, the mapping and the output file name for this processor.
            m_entityType = EntityType.ItemReceipt;
        }

        /// <summary>
        /// To exclude specific objects from the list
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Receipts are written exactly as fetched.
            return entities;
        }

        /// <summary>
        /// Receipts are transactions, so unlike the list types they are limited to the chosen start
        /// and end dates.
        /// </summary>
        protected override QBQueryFilter GetQueryFilter()
        {
            // To use the date filter
            var queryFilter = ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, UserSessionInfo.InternalCompanyId, new ObservableCollection<FilterEntity>(), false);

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

            // The file name is derived from the entity type, so receipts get their own file in the
            // migration folder.
            string migrationFilePath = Path.Combine(m_exportDetails.MigrationFolder, string.Format(TransactionsConstants.Print_File, m_entityType.ToString()));

            // The generic type must match the item receipt entity type set in the constructor.
            return FileExporter.ExportToCSVFile<ItemReceiptEntity>(entities, mappingConfig, migrationFilePath, true);
        }
    }
}
