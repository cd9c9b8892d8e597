/*
 * Exports received payments within the ExportDetails date range and fills in a missing invoice
 * number on credit memo lines before writing them to a CSV file.
 */
using ExportService;
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using static Dalteren.transactions.UI.WinUI.Constants.Constants;
using static Dalteren.transactions.UI.WinUI.Constants.MigrationConstants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class ReceivePaymentMigrationProcessor : MigrationProcessor
    {
        public ReceivePaymentMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {

            m_entityType = PRIVERIO.EntityType.ReceivePayment;
        }

        protected override List<PRIVERIOEntity> AdjustEntities( List<PRIVERIOEntity> entities )
        {
            // A null fetch becomes an empty list, so the base class can read Count and skips
            // writing.
            if (entities == null) return new List<PRIVERIOEntity>();
            List<ReceivePaymentEntity> results = entities.Cast<ReceivePaymentEntity>().ToList();
            results.ForEach(x =>
            {
                // Only CreditMemo lines are touched, and only when their invoice number is null or
                // empty.
                if (x.TxnType == "CreditMemo")
                {
                    // Takes the text after the last dash: "A1-B2" gives "B2", a TxnID with no dash
                    // is used whole, and a null TxnID leaves the number null.
                    if (string.IsNullOrEmpty(x.InvoiceNumber))
                        x.InvoiceNumber = x.TxnID?.Split('-')?.Last();
                }
            });

            // Returns a new list, so the caller's list is not the one stored in the base class.
            return results.Cast<PRIVERIOEntity>().ToList();

        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter( m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "", new ObservableCollection<FilterEntity>(), false );
        }

        protected override bool WriteIntoFile( List<PRIVERIOEntity> entities )
        {
            MappingConfig mappingConfig = this.GetMappingConfig();
            return FileExporter.ExportToCSVFile<ReceivePaymentEntity>(entities, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("Exported_{0}.csv", m_entityType)), true, null);
        }
    }
}
