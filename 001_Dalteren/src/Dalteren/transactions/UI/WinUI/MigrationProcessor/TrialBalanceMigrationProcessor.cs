/*
 * Exports trial balance rows unchanged to one CSV file. The query uses the export window and
 * passes IsTrialBalanceFromTheStart as its last flag. WriteIntoFile writes the rows typed as
 * TrialBalanceEntity.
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
    public class TrialBalanceMigrationProcessor : MigrationProcessor
    {
        public TrialBalanceMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.TrialBalance;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            //No Adjustments
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // When the flag is set, the shared m_exportDetails.StartDate itself moves back one
            // day. Every later reader sees the earlier date, and each further call moves it back
            // once more, so two calls shift it by two days.
            if (m_exportDetails.IsTrialBalanceFromTheStart)
            {
                m_exportDetails.StartDate = m_exportDetails.StartDate.AddDays(-1);
            }
            // The same flag that triggered the shift is passed on as the last filter argument.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate,
                m_exportDetails.EndDate, ESConstants.m_exportUserMode,
                new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(),
                m_exportDetails.IsTrialBalanceFromTheStart);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            return FileExporter.ExportToCSVFile<TrialBalanceEntity>(entities, mappingConfig,
                Path.Combine(m_exportDetails.MigrationFolder,
                string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
