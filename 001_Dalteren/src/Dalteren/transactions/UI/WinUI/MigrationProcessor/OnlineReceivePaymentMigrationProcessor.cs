/*
 * Pulls received payments for the export date range and fills in a missing invoice number on
 * bill-payment-check records from their transaction ID. The result is then written in chunks to
 * CSV files in the migration folder. m_entityType, set in the constructor, selects the query and
 * is part of each file name.
 */
using ExportService.Filters;
using DalteRen.Common;
using DalteRen.ExternalStore.Executor;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineReceivePaymentMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineReceivePaymentMigrationProcessor(ExportDetails exportDetails)
             : base(exportDetails)
        {
            m_entityType = EntityType.ReceivePayment;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // A null input becomes an empty list, so the writer never sees null from here.
            if (entities == null)
                return new List<PRIVERIOEntity>();

            // Every element must be a ReceivePaymentEntity, or the cast throws
            // InvalidCastException.
            var validEntities = entities.Cast<ReceivePaymentEntity>().ToList();

            validEntities.ForEach(x => 
            {
                // The match is exact and case-sensitive; records of any other type are left as
                // they are.
                if (x.TxnType == "BillPaymentCheck")
                {
                    if (string.IsNullOrEmpty(x.InvoiceNumber))
                    {
                        // Takes the text after the last dash: a TxnID of "12-34" gives "34", a
                        // TxnID with no dash is copied whole, and a null TxnID leaves the invoice
                        // number null. The entities are updated in place, so the objects in the
                        // caller's list change too.
                        x.InvoiceNumber = x.TxnID?.Split('-')?.Last();
                    }
                }
            });

            return validEntities.Cast<PRIVERIOEntity>().ToList();
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.STR_INCLUDE_LINE_ITEMS,
                        new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            int fileCount = 0;
            // Each chunk gets its own file, numbered from 0 by the post-incremented fileCount.
            Split(entities).ForEach(entitiesPerFile => {
                ExportService.Manager.FileExporter.ExportToCSVFile<ReceivePaymentEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.STR_DALTEREN_CSV_FILE_NAME, m_entityType, fileCount++)), true, null);
            });
            // Reached only after every chunk is exported; exporter exceptions propagate.
            return true;
        }
    }
}
