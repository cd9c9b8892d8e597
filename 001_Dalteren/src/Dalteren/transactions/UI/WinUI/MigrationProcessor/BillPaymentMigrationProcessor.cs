/*
 * Writes bill payments to a CSV file in the migration folder. The query covers the export's start
 * and end dates, AdjustEntities gives each payment a bill number, and WriteIntoFile writes
 * BillPaymentEntity rows with the mapping from GetMappingConfig.
 */
using Dalteren.transactions.UI.WinUI.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class BillPaymentMigrationProcessor : MigrationProcessor
    {
        public BillPaymentMigrationProcessor(ViewModel.ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.BillPayment;
        }

        protected override List<Mapping.PRIVERIOEntity> AdjustEntities(List<Mapping.PRIVERIOEntity> entities)
        {
            // Null comes back as an empty list, the same rule the bill processor follows.
            if (entities == null)
            {
                return new List<Mapping.PRIVERIOEntity>();
            }
            var billEntities = entities.Cast<Mapping.BillPaymentEntity>().ToList();

            billEntities.ForEach(x =>
            {
                // An empty or null BillNumber falls back to BillTxnID. A payment with BillNumber
                // null and BillTxnID "A-12" is exported with BillNumber "A-12".
                if (string.IsNullOrEmpty(x.BillNumber))
                {
                    x.BillNumber = x.BillTxnID;
                }
            });

            return billEntities.Cast<Mapping.PRIVERIOEntity>().ToList();
        }

        protected override ExportService.Filters.QBQueryFilter GetQueryFilter()
        {
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.EXPORT, new System.Collections.ObjectModel.ObservableCollection<ExportService.Filters.FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<Mapping.PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();

            // Returns whatever ExportToCSVFile reports. The target path is MigrationFolder joined
            // with ENTITY_FILE_NAME_FORMAT filled in with m_entityType.
            return ExportService.Manager.FileExporter.ExportToCSVFile<Dalteren.Mapping.BillPaymentEntity>(entities,
                mappingConfig, Path.Combine(m_exportDetails.MigrationFolder,
                string.Format(Constants.ENTITY_FILE_NAME_FORMAT, m_entityType)), true);
        }

    }
}
