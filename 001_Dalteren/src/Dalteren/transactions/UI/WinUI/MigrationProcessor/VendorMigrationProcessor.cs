/*
 * Exports vendor records unchanged to one CSV file. The query ignores the export window by passing
 * DateTime.MinValue for both dates, with false as the last flag. WriteIntoFile writes the list
 * typed as VendorEntity.
 */
using System;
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
    public class VendorMigrationProcessor : MigrationProcessor
    {
        public VendorMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.Vendor;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            //No Adjustments
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue, as for accounts, so changing StartDate or EndDate
            // has no effect on the vendor query.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue,
                ESConstants.m_exportUserMode, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(),
                false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            // One file named after m_entityType is written in MigrationFolder, and its boolean
            // result is returned unchanged.
            return FileExporter.ExportToCSVFile<VendorEntity>(entities, mappingConfig,
                Path.Combine(m_exportDetails.MigrationFolder,
                string.Format("{0}.csv", m_entityType)), true);
        }
    }
}
