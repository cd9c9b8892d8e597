/*
 * Exports invoices within the export period into CSV files in the migration folder, filling in a
 * missing invoice number before writing. AdjustEntities casts the list to InvoiceEntity, derives
 * Number from the Id where it is blank, and returns the same objects as a new list. WriteIntoFile
 * then writes the chunks from Split to numbered files.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineInvoiceMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineInvoiceMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = PRIVERIO.EntityType.Invoice;
        }

        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {

            // A null input yields an empty list, so callers never receive null from this method.
            if (entities == null) {

                return new List<PRIVERIOEntity>();
            }
           // Cast throws InvalidCastException if any element is not an InvoiceEntity.
           var entitiesList = entities.Cast<InvoiceEntity>().ToList();

            entitiesList.ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.Number))
                {
                    // Takes the text after the last hyphen of the Id, so "12-345" gives "345". An
                    // Id without a hyphen is used whole, and a null Id leaves Number null. The
                    // change is made on the entity objects themselves.
                    x.Number = x.Id?.Split('-')?.Last();
                }
            });

           return entitiesList.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Uses the Invoice type directly, which is the same value as m_entityType set in the
            // constructor.
            return ESConstants.GetQBQueryFilter(PRIVERIO.EntityType.Invoice, m_exportDetails.StartDate, m_exportDetails.EndDate, "_fromOnlineMigration", new ObservableCollection<FilterEntity>(), false);
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();
            var fileCount = 0;
            // Produces Invoice_0.csv, Invoice_1.csv and so on, one file per chunk.
            Split(entities).ForEach(entitiesPerFile => { FileExporter.ExportToCSVFile<InvoiceEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", m_entityType, fileCount++)), true); });
            return true;
        }
    }
}
