/*
 * Exports sales receipts in the ExportDetails date range, unchanged, to SalesReceipt.csv, using
 * the default mapping for the company's country.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExportService;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using static Dalteren.Common.Constants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class SalesReceiptMigrationProcessor : MigrationProcessor
    {
        public SalesReceiptMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = Dalteren.PRIVERIO.EntityType.SalesReceipt;
        }

        protected override List<PRIVERIOEntity>  AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // No filtering or edits are made, and a null list is passed back as it is.
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Unlike OtherName and PriceLevel, this filter passes the export's start and end
            // dates.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate,
                ENTITYFILTERCRITERIATYPE.ListID.ToString(), new ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig config = GetMappingConfig();
            // The path joins MigrationFolder with the enum name, giving SalesReceipt.csv. The base
            // class ignores the returned bool.
            return FileExporter.ExportToCSVFile<SalesReceiptEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
