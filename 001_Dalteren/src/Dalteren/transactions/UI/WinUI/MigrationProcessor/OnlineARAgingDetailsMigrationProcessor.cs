/*
 * Sets up the export of AR aging detail records for an online migration by giving the base
 * processor its entity type, a date-bounded query filter and pass-through entity handling. The
 * write step creates no CSV file and returns false.
 */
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
    public class OnlineARAgingDetailsMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineARAgingDetailsMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.ARAgingDetail;
        }

        /// <summary>
        /// Entities pass through unchanged, including a null list.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // The query starts one day before the chosen start date; the shared export details
            // keep their own start date.
            var startDate = m_exportDetails.StartDate.AddDays(-1);
            // Unlike the other processors shown, this passes true as the final argument, and the
            // end date is used as given.
            return ESConstants.GetQBQueryFilter(m_entityType, startDate, m_exportDetails.EndDate, ESConstants.ServiceDate, new ObservableCollection<FilterEntity>() ,true);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            // No CSV is exported for this entity type, and the false result goes back to whatever
            // calls WriteIntoFile.
            return false;
        }
    }
}
