/*
 * Exports vehicle mileage records for online migration as CSV files by filling in the
 * entity-specific steps of OnlineMigrationProcessor. Entities pass through AdjustEntities
 * unchanged. The query is bounded by the export's start and end dates. WriteIntoFile writes each
 * chunk returned by Split to its own numbered file in the migration folder.
 */
using System.Collections.Generic;
using System.IO;
using ImportService;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using ExportService;
using ExportService.Filters;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
   public class OnlineVehicleMileageMigrationProcessor : OnlineMigrationProcessor
   {
       public OnlineVehicleMileageMigrationProcessor(ExportDetails exportDetails) : base(exportDetails) 
       {
           m_entityType = EntityType.VehicleMileage;
       }

       protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
       {
           return entities;
       }

       protected override QBQueryFilter GetQueryFilter()
       {
           return DalteRen.ExternalStore.Executor.ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, ExportConstants.COMMON_ONLINE_REALM, new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
       }

       protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
       {
           MappingConfig mappingConfig = GetMappingConfig();

           int fileCount = 0;
           // fileCount++ runs once per chunk, so three chunks give VehicleMileage_export_0.csv, _1
           // and _2. True is returned after the loop; an exception from the exporter propagates
           // instead.
           Split(entities).ForEach(entitiesPerFile => FileExporter.ExportToCSVFile<VehicleMilegeEntity>(entitiesPerFile, mappingConfig, System.IO.Path.Combine(m_exportDetails.MigrationFolder, string.Format(@"{0}_export_{1}.csv", m_entityType, fileCount++)), true));

           return true;
       }
   }
}
