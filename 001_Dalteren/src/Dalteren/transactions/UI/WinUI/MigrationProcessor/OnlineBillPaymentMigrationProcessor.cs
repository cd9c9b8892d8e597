/*
 * Exports bill payments in an online migration. Before writing, each payment that has no bill
 * number gets one taken from its bill transaction ID. The query is bounded by the export start and
 * end dates, and WriteIntoFile splits the adjusted entities into groups. Each group goes to its
 * own numbered BillPaymentEntity CSV file in the migration folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineBillPaymentMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineBillPaymentMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.BillPayment;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            if (entities == null)
            {
                // A null input yields an empty list rather than null.
                return new List<PRIVERIOEntity>();
            }
            // Each entity must be a BillPaymentEntity, or Cast throws InvalidCastException.
            var billPayments = entities.Cast<BillPaymentEntity>().ToList();
            // The payment objects are modified in place: a payment with BillNumber null or "" and
            // BillTxnID 88 ends with BillNumber 88.
            billPayments.ForEach(x => { if (string.IsNullOrEmpty(x.BillNumber)) { x.BillNumber = x.BillTxnID; } });
            return billPayments.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, ESConstants.ServiceDate, new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();

            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // The counter captured by the lambda gives the groups suffixes 0, 1, 2 in the
                // order Split returns them.
                FileExporter.ExportToCSVFile<BillPaymentEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}{1}.csv", m_entityType, fileCount++)), true, null);
            });

            return true;
        }
    }
}
