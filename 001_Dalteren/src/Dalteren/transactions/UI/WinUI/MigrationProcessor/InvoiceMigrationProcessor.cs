/*
 * Prepares invoices for CSV export within the chosen modified-date range. AdjustEntities casts the
 * records to InvoiceEntity and gives any invoice without a number one taken from the end of its
 * Id. WriteIntoFile then writes the list as InvoiceEntity rows. The entity type set in the
 * constructor names both the query and the file.
 */
using ExportService.Manager;
using ExportService.Filters;
using log4net;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Exports invoices changed within the chosen date range to Invoice.csv, filling in missing
    /// invoice numbers first.
    /// </summary>
    public class InvoiceMigrationProcessor : MigrationProcessor
    {
        public InvoiceMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            m_entityType = EntityType.Invoice;
        }

        protected override List<Dalteren.Mapping.PRIVERIOEntity> AdjustEntities(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            // A null input becomes an empty list, so callers of this hook never receive null.
            if (entities == null)
            {
                return new List<Dalteren.Mapping.PRIVERIOEntity>();
            }

            // Cast throws InvalidCastException if any element is not an InvoiceEntity.
            List<InvoiceEntity> adjustedEntities = entities.Cast<InvoiceEntity>().ToList();
            adjustedEntities.ForEach(x =>
            {
                // Only null or empty numbers are filled; existing numbers are kept.
                if (String.IsNullOrEmpty(x.Number))
                {
                    // Takes the text after the last '-': Id "12-345" gives Number "345". An Id
                    // with no '-' is copied whole, and a null Id leaves Number null.
                    x.Number = x.Id?.Split('-')?.Last();
                }
            });

            // The list is cast back to the base entity type so it matches the override's
            // signature.
            return adjustedEntities.Cast<Dalteren.Mapping.PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            // Bounded by the export's start and end dates, unlike the item exports that pass
            // DateTime.MinValue.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate,
                ESConstants.DATE_MODIFIED, new ObservableCollection<FilterEntity>(), false);
        }

        /// <summary>
        /// Writes to Invoice.csv, named from the entity type.
        /// </summary>
        protected override bool WriteIntoFile(List<Dalteren.Mapping.PRIVERIOEntity> entities)
        {
            // The same row type, InvoiceEntity, is used as in the cast in AdjustEntities.
            MappingConfig config = GetMappingConfig();
            return FileExporter.ExportToCSVFile<InvoiceEntity>(entities, config,
                Path.Combine(m_exportDetails.MigrationFolder, String.Format("{0}.csv", m_entityType)),
                true
            );
        }
    }
}
