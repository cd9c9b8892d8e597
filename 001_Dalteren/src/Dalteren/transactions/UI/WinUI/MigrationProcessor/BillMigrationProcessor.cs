/*
 * Writes bills to a CSV file in the migration folder. GetQueryFilter limits the query to the
 * export's start and end dates, AdjustEntities fills in missing bill numbers, and WriteIntoFile
 * writes BillEntity rows using the mapping from GetMappingConfig.
 */
using Dalteren.transactions.UI.WinUI.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class BillMigrationProcessor : MigrationProcessor
    {
        public BillMigrationProcessor(ViewModel.ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.Bill;
        }

        protected override List<Mapping.PRIVERIOEntity> AdjustEntities(List<Mapping.PRIVERIOEntity> entities)
        {
            // A null list is turned into an empty one rather than being passed on as null.
            if (entities == null)
            {
                return new List<Mapping.PRIVERIOEntity>();
            }
            // Enumerable.Cast throws InvalidCastException if any element is not a BillEntity.
            var billEntities = entities.Cast<Mapping.BillEntity>().ToList();
            billEntities.ForEach(x =>
            {
                // A bill whose Number is null or empty takes its Id. For example, a bill with
                // Number "" and Id "7" is written with Number "7".
                if (string.IsNullOrEmpty(x.Number))
                {
                    x.Number = x.Id;
                }
            });
            return billEntities.Cast<Mapping.PRIVERIOEntity>().ToList();
        }

        protected override ExportService.Filters.QBQueryFilter GetQueryFilter()
        {
            return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, Constants.EXPORT, new System.Collections.ObjectModel.ObservableCollection<ExportService.Filters.FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<Mapping.PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            return ExportService.Manager.FileExporter.ExportToCSVFile<Dalteren.Mapping.BillEntity>(entities,
              mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format(Constants.ENTITY_FILE_NAME_FORMAT, m_entityType)), true);
        }
    }
}
