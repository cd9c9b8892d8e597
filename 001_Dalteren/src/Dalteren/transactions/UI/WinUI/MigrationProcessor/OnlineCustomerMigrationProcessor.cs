/*
 * Prepares and exports customers for a migration. The query ignores the export's date range. The
 * fetched customers have their names and parent names rewritten and are reordered so that parents
 * come first. The result is then split into batches and written to numbered CSV files in the
 * migration folder.
 */
using System.Collections.Generic; 
using DalteRen.ExternalStore.Executor;
using ExportService.Filters;
using Dalteren.PRIVERIO; 
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel; 
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using ExportService.Manager;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineCustomerMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCustomerMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Customer;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Replaces the list with the rewritten and reordered customers, so the export only
            // sees the adjusted list.
            entities = HandleParentChildRelationshipForCustomer(entities);
            return entities;
        }

        private List<PRIVERIOEntity> HandleParentChildRelationshipForCustomer(List<PRIVERIOEntity> entities)
        {
            // A null input gives an empty list rather than null, so AdjustEntities hands back a
            // list in either case.
            if (entities == null) return new List<PRIVERIOEntity>();
            // Cast throws InvalidCastException during ToList if any entity is not a
            // CustomerEntity.
            var customers = entities.Cast<CustomerEntity>().ToList();
            customers.ForEach(customer =>
            {
                // Name and Parent go through the same helper, so a child's Parent still matches
                // its parent's Name; the ordering below is keyed on exactly these two values.
                customer.Name = GetNameWithoutHierarchy(customer.Name);
                customer.Parent = GetNameWithoutHierarchy(customer.Parent);
            });

            // Every parent comes before its children.
            return OrderParentsFirst(customers, c => c.Name, c => c.Parent);
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Both dates are DateTime.MinValue in place of the export's StartDate and EndDate,
            // which the transaction processors pass.
            return ESConstants.GetQBQueryFilter(m_entityType,
                      DateTime.MinValue,
                      DateTime.MinValue,
                      ESConstants.FinancialDateType,
                      new ObservableCollection<FilterEntity>(),
                      false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // Batches are written in the adjusted order, and the file counter starts at 0.
                FileExporter.ExportToCSVFile<CustomerEntity>(entitiesPerFile,
                                                                      mappingConfig,
                                                                      Path.Combine(m_exportDetails.MigrationFolder, String.Format(@"{0}-{1}.csv", m_entityType, fileCount++)), true);
            });

            return true;
        }
    }
}
