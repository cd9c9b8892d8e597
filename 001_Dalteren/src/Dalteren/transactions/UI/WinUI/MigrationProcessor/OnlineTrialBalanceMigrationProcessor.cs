/*
 * Builds the trial balance for an online migration and writes it as CSV parts. AdjustEntities
 * reshapes the fetched rows. In from-the-start mode it drops two named rows, pulls receivable and
 * payable rows out of aging-detail reports (writing invoice and bill CSVs along the way), adds
 * balancing OPENING BALANCE ADJUSTMENTS rows and stamps one date on every row. In both modes it
 * then folds three account types into UNCATEGORIZED INCOME & EXPENSES. GetQueryFilter and
 * AdjustEntities both read the shared m_exportDetails, and GetQueryFilter also moves its
 * StartDate; WriteIntoFile splits the result into numbered files in the migration folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalteRen.ExternalStore.Executor;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.IO;
using System.Threading;
using System.Collections.ObjectModel;
using ExportService;
using ExportService.Filters;
using ExportService.Manager;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineTrialBalanceMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineTrialBalanceMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // The entity type drives both the query filter and the names of the written CSV parts.
            m_entityType = EntityType.TrialBalance;
        }

        /// <summary>
        /// When IsTrialBalanceFromTheStart is set, there must be at least one entity, since the
        /// date is read from the first row. Every entity must be a TrialBalanceEntity, or the casts
        /// in the helpers throw InvalidCastException.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            if (m_exportDetails.IsTrialBalanceFromTheStart)
            {
                // The date is taken before any rows are removed or added, because the aging rows
                // and the new adjustment rows are later stamped with this same value.
                var trialBalanceDate = (entities[0] as TrialBalanceEntity).TrialBalanceDate;

                // Rows with these two names are dropped, so afterwards the only rows carrying them
                // are the ones built by BalanceCreditAndDebit and SetReservesAndSurplus.
                entities.RemoveAll(x => (x as TrialBalanceEntity).AccountName == "OPENING BALANCE ADJUSTMENTS" || (x as TrialBalanceEntity).AccountName == "UNCATEGORIZED INCOME & EXPENSES");

                //AR
                var eAR = HandleAR();
                //AP
                var eAP = HandleAP();

                // Aging rows are added before balancing, so any of them numbered 306, 90022 or
                // 90036 count in its sums.
                entities.AddRange(eAR);
                entities.AddRange(eAP);

                entities = BalanceCreditAndDebit(entities);

                entities = SetTrialBalanceDate(entities, trialBalanceDate);
            }
            // Runs in both modes, and in from-the-start mode after the date has been set.
            entities = SetReservesAndSurplus(entities);

            return entities;
        }

        /// <summary>
        /// Fetches every invoice (both dates DateTime.MinValue) and the AR aging detail for the
        /// export's own range, then walks the aging rows. Invoice rows pick out the matching
        /// fetched invoices by Id for Invoice_Migration.csv, and trial balance rows are returned to
        /// the caller.
        /// </summary>
        private List<TrialBalanceEntity> HandleAR()
        {
            #region INVOICE

            //get qbo invoices
            var invoiceExportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = "Invoice" },
                StartDate = DateTime.MinValue,
                EndDate= DateTime.MinValue,
                AutoEvent = new AutoResetEvent(false)
            };
            var invoiceEntities = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(EntityType.Invoice, invoiceExportDetails).Process().Cast<InvoiceEntity>().ToList();
            #endregion

            var exportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = "ARAgingDetail" },
                StartDate = m_exportDetails.StartDate,
                EndDate = m_exportDetails.EndDate,
                AutoEvent = new AutoResetEvent(false)
            };
            var entities = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(EntityType.ARAgingDetail, exportDetails).Process();

            var invoiceEntitiesList = new List<InvoiceEntity>();

            var trialBalanceEntities = new List<TrialBalanceEntity>();

            foreach (var entity in entities)
            {
                var invoiceEntity = entity as InvoiceEntity;
                if (invoiceEntity != null)
                {
                    // Every fetched invoice row with this Id is collected; for an invoice that is
                    // not voided, all of them are written.
                    var invoiceEntitiesForAccount = invoiceEntities.Where(x => x.Id == invoiceEntity.Id).ToList();
                    // Only the first matching invoice row with a total is used for a voided
                    // invoice; if none has a total this is null and the lines are kept as they are.
                    var invoiceEntityForAccount = invoiceEntitiesForAccount.FirstOrDefault(x => x.TotalAmount != null);

                    if (invoiceEntityForAccount != null && invoiceEntityForAccount.Status == "Voided")
                    {
                        invoiceEntityForAccount.Quantity = invoiceEntityForAccount.Rate = invoiceEntityForAccount.SalesTaxCode = null;

                        // A TotalAmount that fails to parse leaves 0, written as 0.00; a parsed
                        // 1234.5 becomes 1,234.50. The aging row's total replaces the invoice's
                        // own amount, and the fetched invoice object itself is changed.
                        double.TryParse(invoiceEntity.TotalAmount, out double totalAmount);
                        invoiceEntityForAccount.Amount = totalAmount.ToString("##,0.00");

                        invoiceEntitiesList.Add(invoiceEntityForAccount);
                    }
                    else
                    {
                        invoiceEntitiesList.AddRange(invoiceEntitiesForAccount);
                    }
                }

                var trialBalanceEntity = entity as TrialBalanceEntity;
                if (trialBalanceEntity != null)
                    trialBalanceEntities.Add(trialBalanceEntity);
            }

            // Takes the first default invoice mapping for the session's country; HandleAP makes
            // the same call with EntityType.Bill.
            var mappingAR = MappingFactory.GetMigrationQBODefaultMapping(QBService.QBSessionManager.Country, EntityType.Invoice).FirstOrDefault();

            FileExporter.ExportToCSVFile<InvoiceEntity>(invoiceEntitiesList.Cast<PRIVERIOEntity>().ToList(), mappingAR, Path.Combine(m_exportDetails.MigrationFolder, "Invoice_Migration.csv"), true);

            return trialBalanceEntities;
        }

        /// <summary>
        /// Mirrors HandleAR for bills. All bills are fetched, the AP aging detail for the export
        /// range supplies bill and trial balance rows, matching bills go to Bill_Migration.csv, and
        /// the trial balance rows are returned.
        /// </summary>
        private List<TrialBalanceEntity> HandleAP()
        {
            #region BILL

            //get qbo bills
            var billExportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = "Bill" },
                StartDate = DateTime.MinValue,
                EndDate = DateTime.MinValue,
                AutoEvent = new AutoResetEvent(false)
            };
            var billEntities = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(EntityType.Bill, billExportDetails).Process().Cast<BillEntity>().ToList();
            #endregion

            var exportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = "APAgingDetail" },
                StartDate = m_exportDetails.StartDate,
                EndDate = m_exportDetails.EndDate,
                AutoEvent = new AutoResetEvent(false)
            };
            var entities = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(EntityType.APAgingDetail, exportDetails).Process();

            var billEntitiesList = new List<BillEntity>();

            var trialBalanceEntities = new List<TrialBalanceEntity>();

            foreach (var entity in entities)
            {
                var billEntity = entity as BillEntity;
                if (billEntity != null)
                {
                    var billEntitiesForAccount = billEntities.Where(x => x.Id == billEntity.Id).ToList();
                    // Null if the bill list has no bill with this id; no line is then written.
                    var billEntityForAccount = billEntitiesForAccount.FirstOrDefault();

                    // A bill with linked transactions is reduced to its first matching row, with
                    // quantity, rate and tax code cleared and the line amount set from the aging
                    // row's home-currency amount (an unparsable value gives 0.00). Otherwise all
                    // rows with the Id are written.
                    if (billEntityForAccount != null && billEntityForAccount.HasLinkedTxns)
                    {
                        billEntityForAccount.Quantity = billEntityForAccount.Rate = billEntityForAccount.LineSalesTaxCode = null;

                        double.TryParse(billEntity.AmountInHomeCurrency, out double amount);
                        billEntityForAccount.LineAmount = amount.ToString("##,0.00");

                        billEntitiesList.Add(billEntityForAccount);
                    }
                    else
                    {
                        billEntitiesList.AddRange(billEntitiesForAccount);
                    }
                }

                var trialBalanceEntity = entity as TrialBalanceEntity;
                if (trialBalanceEntity != null)
                    trialBalanceEntities.Add(trialBalanceEntity);
            }

            var mappingAR = MappingFactory.GetMigrationQBODefaultMapping(QBService.QBSessionManager.Country, EntityType.Bill).FirstOrDefault();

            FileExporter.ExportToCSVFile<BillEntity>(billEntitiesList.Cast<PRIVERIOEntity>().ToList(), mappingAR, Path.Combine(m_exportDetails.MigrationFolder, "Bill_Migration.csv"), true);

            return trialBalanceEntities;
        }

        /// <summary>
        /// Works on a new list over the same row objects. The three groups are captured before any
        /// row is added, so rows built here are not counted in later sums.
        /// </summary>
        private List<PRIVERIOEntity> BalanceCreditAndDebit(List<PRIVERIOEntity> entities)
        {
            var trialBalanceEntities = entities.Cast<TrialBalanceEntity>().ToList();
            
            var aRSumEntities = trialBalanceEntities.Where(x => x.Number == "90022").ToList();
            var aPSumEntities = trialBalanceEntities.Where(x => x.Number == "90036").ToList();
            
            var openingBalanceAdjustmentsEntities = trialBalanceEntities.Where(x => x.Number == "306").ToList();
            
            double totalDebit = 0;
            double totalCredit = 0;

            openingBalanceAdjustmentsEntities.ForEach(x =>
            {
                if (double.TryParse(x.Debit, out double debit))
                {
                    totalDebit += debit;
                }
                if (double.TryParse(x.Credit, out double credit))
                {
                    totalCredit += credit;
                }
            });
            
            // Example: 306 rows with debits totalling 100 and credits totalling 250 give a new 306
            // row with Debit 150.00; equal totals add nothing.
            if (totalDebit != totalCredit)
            {
                var trialBalanceEntity = new TrialBalanceEntity();

                if (totalDebit < totalCredit)
                    trialBalanceEntity.Debit = (totalCredit - totalDebit).ToString("##,0.00");
                else
                    trialBalanceEntity.Credit = (totalDebit - totalCredit).ToString("##,0.00");

                trialBalanceEntity.AccountName = "OPENING BALANCE ADJUSTMENTS";
                trialBalanceEntity.DesktopAccountType = "__TYPE__BANK";
                trialBalanceEntity.OnlineAccountType = "__TYPE__BANK";
                trialBalanceEntity.OnlineAccountDetailType = "__TYPE__BANK";
                trialBalanceEntity.Number = "306";

                trialBalanceEntities.Add(trialBalanceEntity);
            }
            
            // Both totals restart at zero; totalDebit then collects the 90022 debits and
            // totalCredit the 90036 credits.
            totalDebit = totalCredit = 0;

            aRSumEntities.ForEach(x =>
            {
                if (double.TryParse(x.Debit, out double debit))
                {
                    totalDebit += debit;
                }
            });
            // An offsetting row numbered 90022 carries the summed debits as a credit, e.g. debits
            // of 400 and 600 give Credit 1,000.00. It is added even when the sum is 0, as 0.00.
            var eObAdjustments = new TrialBalanceEntity();
            eObAdjustments.Credit = totalDebit.ToString("##,0.00");

            eObAdjustments.AccountName = "OPENING BALANCE ADJUSTMENTS";
            eObAdjustments.DesktopAccountType = "__TYPE__BANK";
            eObAdjustments.OnlineAccountType = "__TYPE__BANK";
            eObAdjustments.OnlineAccountDetailType = "__TYPE__BANK";
            eObAdjustments.Number = "90022";
            trialBalanceEntities.Add(eObAdjustments);

            aPSumEntities.ForEach(x =>
            {
                if (double.TryParse(x.Credit, out double credit))
                {
                    totalCredit += credit;
                }
            });
            // Likewise, the 90036 credits are summed and added as a single debit row numbered
            // 90036.
            var eOb = new TrialBalanceEntity();
            eOb.Debit = totalCredit.ToString("##,0.00");

            eOb.AccountName = "OPENING BALANCE ADJUSTMENTS";
            eOb.DesktopAccountType = "__TYPE__BANK";
            eOb.OnlineAccountType = "__TYPE__BANK";
            eOb.OnlineAccountDetailType = "__TYPE__BANK";
            eOb.Number = "90036";
            trialBalanceEntities.Add(eOb);

            return trialBalanceEntities.Cast<PRIVERIOEntity>().ToList();
        }

        /// <summary>
        /// Sets the same date string on every row, including those added from the aging reports and
        /// by balancing.
        /// </summary>
        private List<PRIVERIOEntity> SetTrialBalanceDate(List<PRIVERIOEntity> entities, string trialBalanceDate)
        {
            var trialBalanceEntities = entities.Cast<TrialBalanceEntity>().ToList();

            trialBalanceEntities.ForEach(x => x.TrialBalanceDate = trialBalanceDate);

            return trialBalanceEntities.Cast<PRIVERIOEntity>().ToList();
        }

        /// <summary>
        /// Rows whose online account type is one of these three values are renamed UNCATEGORIZED
        /// INCOME &amp; EXPENSES and given the bank type in both online type fields;
        /// DesktopAccountType is left as it was. The row objects are changed in place.
        /// </summary>
        private List<PRIVERIOEntity> SetReservesAndSurplus(List<PRIVERIOEntity> entities)
        {
            var trialBalanceEntities = entities.Cast<TrialBalanceEntity>().ToList();

            trialBalanceEntities.ForEach(x =>
            {
                if (x.OnlineAccountType == "QBOPT_OWNEREQUITY" || x.OnlineAccountType == "QBOPT_EXPENSE" || x.OnlineAccountType == "QBPT_OWNERSEQUITY")
                {
                    x.AccountName = "UNCATEGORIZED INCOME & EXPENSES";
                    x.OnlineAccountType = "__TYPE__BANK";
                    x.OnlineAccountDetailType = "__TYPE__BANK";
                }
            });

            return trialBalanceEntities.Cast<PRIVERIOEntity>().ToList();
        }
        /// <summary>
        /// Runs a CustomTxnDetail export over the same dates and migration folder as this trial
        /// balance export.
        /// </summary>
        private void HandleCustomTxnDetails()
        {
            ExportDetails exportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = "CustomTxnDetail" },
                StartDate = m_exportDetails.StartDate,
                EndDate = m_exportDetails.EndDate,
                MigrationFolder = m_exportDetails.MigrationFolder,
                AutoEvent = new AutoResetEvent(false)
            };

            var entities = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(EntityType.CustomTxnDetail, exportDetails).Process();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            if (m_exportDetails.IsTrialBalanceFromTheStart)
            {
                // The one-day shift is stored on the shared m_exportDetails, so each call moves
                // StartDate back another day, and later readers such as the aging queries in
                // HandleAR and HandleAP see the shifted date.
                m_exportDetails.StartDate = m_exportDetails.StartDate.AddDays(-1);
            }

            // The filter gets this entity type, the possibly shifted dates, the InvJournal
            // argument, an empty filter collection and the from-the-start flag.
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "InvJournal", new ObservableCollection<FilterEntity>(), m_exportDetails.IsTrialBalanceFromTheStart);
        }

        /// <summary>
        /// Writes each chunk from Split to its own file. fileCount++ numbers them from zero, so the
        /// first is TrialBalance_Migration$Part0.csv, then Part1 and so on. Returns true once the
        /// loop finishes.
        /// </summary>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            var mappingConfig = GetMappingConfig();

            int fileCount = 0;

            Split(entities).ForEach(entitiesPerFile => 
            {
                FileExporter.ExportToCSVFile<TrialBalanceEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_Migration$Part{1}.csv", m_entityType, fileCount++)), true);
            });

            return true;
        }
    }
}
