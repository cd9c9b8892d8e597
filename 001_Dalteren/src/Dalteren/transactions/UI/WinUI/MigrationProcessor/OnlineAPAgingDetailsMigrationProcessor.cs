/*
 * Sets up an online migration step for AP aging detail records. The constructor fixes the entity
 * type, and entities pass through AdjustEntities unchanged. The query asks for the export window
 * with its start moved back one day and true as the last flag. WriteIntoFile writes no file and
 * returns false.
 */
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using ExportService.Filters;
using ExportService.Manager;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineAPAgingDetailsMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineAPAgingDetailsMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.APAgingDetail;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            //Set startdate = (startdate - 1 day)
            var startDate = m_exportDetails.StartDate.AddDays(-1);
            // The earlier start is held only in a local, so m_exportDetails.StartDate stays as the
            // user entered it.
            return ESConstants.GetQBQueryFilter(m_entityType, startDate,
               m_exportDetails.EndDate, ESConstants.m_exportUserMode,
               new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(),
               true);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            return false;
        }
    }
}
