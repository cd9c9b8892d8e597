/*
 * Exports received payments in the date range to ReceivePayment.csv. It first fills missing
 * invoice numbers on payments whose transaction type is a sales receipt.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using static Dalteren.Common.Constants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class ReceivePaymentMigrationProcessor : MigrationProcessor
    {
        public ReceivePaymentMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = Dalteren.PRIVERIO.EntityType.ReceivePayment;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // A null fetch becomes an empty list, so the base handler records zero rows and skips
            // the file.
            if (entities == null)
            {
                return new List<PRIVERIOEntity>();
            }
            // Cast throws if any element is not a ReceivePaymentEntity. The base handler logs that
            // and still releases Process.
            List<ReceivePaymentEntity> receivePaymentEntities = entities.Cast<ReceivePaymentEntity>().ToList();
            receivePaymentEntities.ForEach(x =>
            {
                //Received payment from Statement charge > View Payments > Sales Receipts#
                if (x.TxnType == QBTransactionType.SalesReceipt.GetDescription())
                {
                    if (string.IsNullOrEmpty(x.InvoiceNumber))
                    {
                        // Takes the text after the last hyphen of TxnID, so "A1-77" gives "77". An
                        // id with no hyphen is used whole, and a null TxnID leaves the number
                        // null.
                        x.InvoiceNumber = x.TxnID?.Split('-')?.Last();
                    }
                }
            });

            // The entities were changed in place, so this only rebuilds the list with the base
            // type.
            return receivePaymentEntities.ToList().Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate,
                ENTITYFILTERCRITERIATYPE.ListID.ToString(), new ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig config = GetMappingConfig();
            return FileExporter.ExportToCSVFile<ReceivePaymentEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
