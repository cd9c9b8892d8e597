/*
 * Exports received payments for an online migration through OnlineMigrationProcessor's hooks.
 * Records modified between the export's start and end dates are queried. AdjustEntities fills a
 * missing invoice number on payment rows from the transaction ID, and WriteIntoFile writes the
 * result to numbered CSV files in the migration folder.
 */
using ExportService.Manager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using ExportService.Filters;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineReceivePaymentMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineReceivePaymentMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.ReceivePayment;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // A null input becomes an empty list rather than null.
            if (entities == null)
                return new List<PRIVERIOEntity>();

            // Every element must be a ReceivePaymentEntity, or the cast throws during ToList.
            var results = entities.Cast<ReceivePaymentEntity>().ToList();

            results.ForEach(x =>
            {
                // Only rows whose TxnType is exactly ReceivePayment, case-sensitive, are changed.
                // Rows that already hold an invoice number keep it, and the return skips just the
                // current row.
                if (x.TxnType == @"ReceivePayment")
                {
                    if (!string.IsNullOrEmpty(x.InvoiceNumber))
                        return;

                    // Takes the text after the last hyphen of TxnID, so 1A2B-9876 gives 9876. An
                    // ID with no hyphen is used whole, and a null TxnID leaves InvoiceNumber null.
                    x.InvoiceNumber = x.TxnID?.Split('-')?.Last();
                }
            });

            return results.Cast<PRIVERIOEntity>().ToList();
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate,
                m_exportDetails.EndDate, DalteRen.ExternalStore.Executor.ESConstants.QueryDateRangeModifiedDate,
                new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = this.GetMappingConfig();
            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // Each group from Split gets its own file, numbered from 0 by the post-incremented
                // counter.
                FileExporter.ExportToCSVFile<ReceivePaymentEntity>(entitiesPerFile, mappingConfig, System.IO.Path.Combine(this.m_exportDetails.MigrationFolder, string.Format(@"QuickBooks-Exported-{0}-{1}.csv", this.m_entityType,
               fileCount++)), true);
            });

            // True is returned whatever was written; an exception from the exporter is not caught
            // here.
            return true;
        }
    }
}
