/*
 * Prepares item payment entries for a CSV migration file. AdjustEntities passes the list through
 * unchanged, and the query for the payment type carries no date range from the export.
 * WriteIntoFile writes the list as ItemPaymentEntity rows to a file named after the entity type.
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
    public class ItemPaymentMigrationProcessor : MigrationProcessor
    {
        public ItemPaymentMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.ItemPayment;
        }

        /// <summary>
        /// To exclude specific objects from the list
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Payments are not filtered; the list, even a null one, is returned as given.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue instead of the export's StartDate and EndDate, so
            // the chosen range is not applied.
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

            string migrationFilePath = Path.Combine(m_exportDetails.MigrationFolder, string.Format(TransactionsConstants.Print_File, m_entityType.ToString()));

            // The exporter's boolean result is returned unchanged.
            return FileExporter.ExportToCSVFile<ItemPaymentEntity>(entities, mappingConfig, migrationFilePath, true);
        }
    }
}
