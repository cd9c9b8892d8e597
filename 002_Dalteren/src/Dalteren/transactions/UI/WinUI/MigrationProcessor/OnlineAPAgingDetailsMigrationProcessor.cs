using ExportService.Filters;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Queries payables aging detail for the chosen range; it writes no file of its own.
    /// </summary>
    public class OnlineAPAgingDetailsMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineAPAgingDetailsMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.APAgingDetail;
        }
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // The query starts one day before the chosen start date, for example on 28 February
            // for 1 March; the shared StartDate is left as it is.
            var startDate = m_exportDetails.StartDate.AddDays(-1);
            return ESConstants.GetQBQueryFilter(m_entityType, startDate, m_exportDetails.EndDate, "ReportGroup", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), true);
        }
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            // Always returns false; nothing is written to disk here.
            return false;
        }
    }
}
