using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Exports customers ordered so that a parent row comes before its sub-customers.
    /// </summary>
    public class OnlineCustomerMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineCustomerMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Customer;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            entities = HandleParentChildRelationshipForCustomer(entities);
            return entities;
        }

        private List<PRIVERIOEntity> HandleParentChildRelationshipForCustomer(List<PRIVERIOEntity> entities)
        {
            // A null list yields an empty list, so the later steps never see null.
            if (entities == null)
                return new List<PRIVERIOEntity>();

            // Every element must be a CustomerEntity, otherwise Cast throws InvalidCastException.
            // Names are rewritten in place on the fetched objects.
            var castedCustomers = entities.Cast<CustomerEntity>().ToList();
            castedCustomers.ForEach(customer =>
            {
                customer.Name = GetNameWithoutHierarchy(customer.Name);
                customer.Parent = GetNameWithoutHierarchy(customer.Parent);
            });
            // Each customer is grouped under its top ancestor's name, or its own name if it has none.
            // Within a group, shallower levels sort first, so the parentless customer leads. For
            // example, Acme (no parent) and Acme Shop (parent Acme) both key on Acme, and Acme
            // comes first. The sort is stable, so siblings keep their fetched order.
            return OrderParentsFirst(castedCustomers, c => c.Name, c => c.Parent);
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Customers are not limited by date: both bounds are DateTime.MinValue rather than the
            // export range.
            return ESConstants.GetQBQueryFilter(m_entityType, DateTime.MinValue, DateTime.MinValue, ESConstants.FLAG_NAME_COUNTRY_SPECIFIC, new ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
                   FileExporter.ExportToCSVFile<CustomerEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", m_entityType, fileCount++)), true));
            return true;
        }
    }
}
