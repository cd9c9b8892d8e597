/*
 * Exports purchase orders for an online migration by overriding three hooks of
 * OnlineMigrationProcessor. GetQueryFilter selects records modified between the export's start and
 * end dates. AdjustEntities drops orders already fully received or manually closed. WriteIntoFile
 * writes what remains to numbered CSV files in the migration folder. The entity type set in the
 * constructor is read both by the query filter and by the file names.
 */
using ExportService.Manager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using ExportService.Filters;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlinePurchaseOrderMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlinePurchaseOrderMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            // GetQueryFilter and every CSV file name built in WriteIntoFile read this value.
            m_entityType = EntityType.PurchaseOrder;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            // Orders are removed only when the export's entity name equals the purchase order
            // constant. Any other name returns the list exactly as given, null included.
            if (this.m_exportDetails.EntityDetail.Name == ESConstants.QBEntityPurchaseOrder)
            {
                if (entities == null)
                    return new List<PRIVERIOEntity>();

                // Every element must be a PurchaseOrderEntity, or the cast throws while ToList
                // enumerates.
                var results = entities.Cast<PurchaseOrderEntity>().ToList();

                // A null flag yields null through ?. and never matches, so such an order is kept.
                // Any other flag counts as set when, lowercased and trimmed, it equals
                // PRIVERIOValueTrue.
                results.RemoveAll(x =>
                       x.IsFullyReceived?.ToLower().Trim() == ESConstants.PRIVERIOValueTrue
                    || x.IsManuallyClosed?.ToLower().Trim() == ESConstants.PRIVERIOValueTrue);

                // A new list is returned; the input list itself is not shortened.
                return results.Cast<PRIVERIOEntity>().ToList();
            }

            return entities;

        }
        protected override QBQueryFilter GetQueryFilter()
        {
            // The date range applies to the modified date, and no extra filter entities are added.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate,
                m_exportDetails.EndDate, DalteRen.ExternalStore.Executor.ESConstants.QueryDateRangeModifiedDate,
                new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = this.GetMappingConfig();
            var fileCount = 0;
            // fileCount is post-incremented, so the groups from Split are numbered from 0; the
            // third group is written with index 2 in its file name.
            Split(entities).ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<PurchaseOrderEntity>(entitiesPerFile, mappingConfig, System.IO.Path.Combine(this.m_exportDetails.MigrationFolder, string.Format(@"QuickBooks-Exported-{0}-{1}.csv", this.m_entityType,
               fileCount++)), true);
            });

            return true;
        }
    }
}
