using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Processor for receivables ageing detail records. Records pass through unchanged and no CSV
    /// file is written.
    /// </summary>
    public class OnlineARAgingDetailsMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineARAgingDetailsMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.ARAgingDetail;
        }

        /// <summary>
        /// Returns the list as given, null included.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // The start date is moved back one day and stored back into the shared export details.
            // Every call moves it a further day, and later readers of m_exportDetails see the
            // shifted date.
            m_exportDetails.StartDate = m_exportDetails.StartDate.AddDays(-1);
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, ESConstants.ServiceDate, new ObservableCollection<FilterEntity>() ,true);
        }

        /// <summary>
        /// Writes nothing and always reports false.
        /// </summary>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            return false;
        }
    }
}
