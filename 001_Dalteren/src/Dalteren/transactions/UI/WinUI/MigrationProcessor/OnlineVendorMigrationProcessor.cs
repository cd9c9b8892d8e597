/*
 * Exports vendor entities for an online migration. Its query passes DateTime.MinValue for both
 * date bounds instead of the export's dates, with no extra filters. Entities pass through
 * unchanged, and each list from Split goes to a numbered CSV file such as Vendor-0.csv in the
 * migration folder.
 */
using ExportService.Filters;
using ExportService.Manager;
using DalteRen.ExternalStore.Executor;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineVendorMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineVendorMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.Vendor;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            return entities;
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Neither m_exportDetails.StartDate nor EndDate is used here, so the vendor query does
            // not depend on the date range chosen for the export.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue,
                WinUIConstants.MODIFIED_ON_COLUMN, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile => FileExporter.ExportToCSVFile<VendorEntity>(entitiesPerFile, mappingConfig,
                System.IO.Path.Combine(m_exportDetails.MigrationFolder, $@"{m_entityType}-{fileCount++}.csv")));
            // True is returned without checking what ExportToCSVFile reported for each file.
            return true;
        }
    }
}
