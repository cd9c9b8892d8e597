/*
 * Exports trial balance rows to one CSV file for migration and leaves the entities unchanged. When
 * IsTrialBalanceFromTheStart is set, the query filter first moves the shared StartDate back one
 * day. It then passes that flag on as the filter's last argument.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class TrialBalanceMigrationProcessor : MigrationProcessor
    {
        public TrialBalanceMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.TrialBalance;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // This writes to the shared export details, so the earlier date stays for later
            // readers, and each call moves it back again. A StartDate of 1 March becomes 28
            // February on the first call and 27 February on a second.
            if (m_exportDetails.IsTrialBalanceFromTheStart)
            {
                m_exportDetails.StartDate = m_exportDetails.StartDate.AddDays(-1);
            }
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "ReportGroup", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), m_exportDetails.IsTrialBalanceFromTheStart);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            // The exporter's result is returned as it is, so a failed write comes back as false.
            return FileExporter.ExportToCSVFile<TrialBalanceEntity>(entities, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
