/*
 * Exports vendor credits unchanged to one CSV file. The query covers StartDate through EndDate
 * from m_exportDetails as entered, with false as the last flag. WriteIntoFile writes the list
 * typed as VendorCreditEntity.
 */
using System.Collections.Generic;
using System.IO;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using ExportService.Filters;
using ExportService.Manager;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class VendorCreditMigrationProcessor : MigrationProcessor
    {
        public VendorCreditMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.VendorCredit;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate,
                 m_exportDetails.EndDate, ESConstants.m_exportUserMode,
                 new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(),
                 false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            // All entities go into one file named after m_entityType inside MigrationFolder. The
            // exporter's result is this step's result, with nothing split or checked beforehand.
            return FileExporter.ExportToCSVFile<VendorCreditEntity>(entities, mappingConfig,
                Path.Combine(m_exportDetails.MigrationFolder,
                string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
