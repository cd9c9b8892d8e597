/*
 * Builds the trial balance export for an online migration by overriding the hooks of
 * OnlineMigrationProcessor. When the export runs from the start, AdjustEntities drops opening
 * balance rows and pulls extra trial balance rows from the AR and AP aging detail reports, fetched
 * through other processors from OnlineMigrationProcessorFactory. Along the way it writes the
 * invoice and bill lines that match aging rows into residual CSV files. It then appends balancing
 * rows and stamps one date on every row. Equity rows are renamed on every run, and GetQueryFilter
 * and WriteIntoFile supply the query range and the split CSV output.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using DalteRen.ExternalStore.Executor;
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineTrialBalanceMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineTrialBalanceMigrationProcessor(ExportDetails exportDetails)
            : base(exportDetails)
        {
            // Set after the base constructor has run; GetQueryFilter and WriteIntoFile read it to
            // choose the query type and the CSV file name prefix.
            this.m_entityType = Dalteren.PRIVERIO.EntityType.TrialBalance;
        }

        /// <summary>
        /// Every element must be a TrialBalanceEntity, because the helpers below cast the whole
        /// list with Cast and throw InvalidCastException on any other type. The list passed in is
        /// changed in place by RemoveAll and AddRange.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            if (m_exportDetails.IsTrialBalanceFromTheStart)
            {
                // The date is read before any row is removed or added, so it comes from the first
                // fetched row even if that row is an opening balance row. An empty list throws
                // ArgumentOutOfRangeException here.
                string lastTransactionDate = (entities[0] as TrialBalanceEntity).TrialBalanceDate;
                // Only these two exact spellings are removed; any other casing of the name stays
                // in the list.
                entities.RemoveAll(x => (x as TrialBalanceEntity).AccountName == "Opening Balance" || (x as TrialBalanceEntity).AccountName == "OPENING BALANCE");

                // Both calls also write residual CSV files into the migration folder, so they run
                // even if their returned rows turn out empty.
                List<TrialBalanceEntity> arTrialBalanceItem = HandleAR();
                List<TrialBalanceEntity> apTrialBalanceItem = HandleAP();

                entities.AddRange(arTrialBalanceItem);
                entities.AddRange(apTrialBalanceItem);

                // Runs after the AR and AP rows are appended, so those rows count toward the
                // totals for their account numbers.
                entities = this.BalanceCreditAndDebit(entities);

                // Must follow BalanceCreditAndDebit, since the balancing rows it creates carry no
                // date of their own.
                entities = SetTrialBalanceDate(entities, lastTransactionDate);
            }
            // Runs whether or not IsTrialBalanceFromTheStart is set.
            entities = SetReservesAndSurplus(entities);
            return entities;
        }

        /// <summary>
        /// Returns the trial balance rows found in the AR aging detail result and writes
        /// Invoice_1.csv from invoice lines whose Id matches an aging row.
        /// </summary>
        private List<TrialBalanceEntity> HandleAR()
        {
            // Both dates are DateTime.MinValue here, unlike the aging query below, which uses this
            // export's own range.
            ExportDetails exportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = Dalteren.PRIVERIO.EntityType.Invoice.ToString(), },
                StartDate = DateTime.MinValue,
                EndDate = DateTime.MinValue,
                AutoEvent = new AutoResetEvent(false)
            };

            List<InvoiceEntity> allInvoices = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(Dalteren.PRIVERIO.EntityType.Invoice, exportDetails).Process().Cast<InvoiceEntity>().ToList();

            exportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = Dalteren.PRIVERIO.EntityType.ARAgingDetail.ToString(), },
                StartDate = this.m_exportDetails.StartDate,
                EndDate = this.m_exportDetails.EndDate,
                AutoEvent = new AutoResetEvent(false)
            };

            List<PRIVERIOEntity> arEntities = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(Dalteren.PRIVERIO.EntityType.ARAgingDetail, exportDetails).Process();

            List<InvoiceEntity> residualEntities = new List<InvoiceEntity>();
            List<TrialBalanceEntity> trialBalanceEntities = new List<TrialBalanceEntity>();

            #region ResidualItems

            foreach (PRIVERIOEntity entity in arEntities)
            {
                InvoiceEntity detailedEntity;
                // The aging result mixes InvoiceEntity and TrialBalanceEntity objects; anything of
                // another type is skipped silently.
                if ((detailedEntity = entity as InvoiceEntity) != null)
                {
                    // One invoice Id can match several lines, and all of them are gathered here.
                    List<InvoiceEntity> childEntities = allInvoices.Where(x => x.Id == detailedEntity.Id).ToList();
                    var refundEntity = childEntities.FirstOrDefault(x => x.TotalAmount != null);
                    // Only refunds are cut down to one line carrying the open balance.
                    // FirstOrDefault returns null when no line of the invoice has a TotalAmount,
                    // or when the aging row's Id has no match in allInvoices; the lines are then
                    // kept as they are.
                    if (refundEntity != null && refundEntity.Status == "Refund")
                    {
                        // The line is changed in place, so the same object held in allInvoices
                        // changes too. Only this one line is written for the invoice; its sibling
                        // lines are dropped.
                        refundEntity.SalesTaxCode = refundEntity.Rate = refundEntity.Quantity = null;
                        double balanceAmount = 0;
                        // TryParse uses the current culture and leaves 0 on failure. For example,
                        // a TotalAmount of "125.5" becomes "125.50", and an unparsable value
                        // becomes "0.00".
                        double.TryParse(detailedEntity.TotalAmount, out balanceAmount);
                        refundEntity.Amount = balanceAmount.ToString("0.00");
                        residualEntities.Add(refundEntity);
                    }
                    else
                    {
                        // An aging row whose Id matches no invoice adds nothing here, because
                        // childEntities is then empty.
                        residualEntities.AddRange(childEntities);
                    }
                }
                else
                {
                    TrialBalanceEntity trialBalanceEntity;
                    if ((trialBalanceEntity = entity as TrialBalanceEntity) != null) trialBalanceEntities.Add(trialBalanceEntity);
                }
            }

            // Takes the first default Invoice mapping for the session's country; if none exists,
            // null is passed on to the exporter.
            var residualMappingConfig = MappingFactory.GetMigrationQBODefaultMapping(QBService.QBSessionManager.Country, Dalteren.PRIVERIO.EntityType.Invoice, null).FirstOrDefault();
            FileExporter.ExportToCSVFile<InvoiceEntity>(residualEntities.Cast<PRIVERIOEntity>().ToList(), residualMappingConfig
                    , Path.Combine(this.m_exportDetails.MigrationFolder, "Invoice_1.csv"), true);

            #endregion ResidualItems

            return trialBalanceEntities;
        }

        /// <summary>
        /// Works like HandleAR for bills: it returns the trial balance rows from the AP aging
        /// detail result and writes Bill_ResidualItems.csv.
        /// </summary>
        private List<TrialBalanceEntity> HandleAP()
        {
            ExportDetails exportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = Dalteren.PRIVERIO.EntityType.Bill.ToString(), },
                StartDate = DateTime.MinValue,
                EndDate = DateTime.MinValue,
                AutoEvent = new AutoResetEvent(false)
            };

            // As in HandleAR, both dates are DateTime.MinValue, while the aging query uses this
            // export's range.
            List<BillEntity> allBills = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(Dalteren.PRIVERIO.EntityType.Bill, exportDetails).Process().Cast<BillEntity>().ToList();

            exportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = Dalteren.PRIVERIO.EntityType.APAgingDetail.ToString(), },
                StartDate = this.m_exportDetails.StartDate,
                EndDate = this.m_exportDetails.EndDate,
                AutoEvent = new AutoResetEvent(false)
            };
            List<PRIVERIOEntity> allEntities = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(Dalteren.PRIVERIO.EntityType.APAgingDetail, exportDetails).Process();

            List<BillEntity> residualEntities = new List<BillEntity>();
            List<TrialBalanceEntity> trialBalanceEntities = new List<TrialBalanceEntity>();

            #region ResidualItems

            foreach (PRIVERIOEntity entity in allEntities)
            {
                BillEntity detailedEntity;
                if ((detailedEntity = entity as BillEntity) != null)
                {
                    // Unlike HandleAR, the first matching line is taken without checking a total
                    // field, and the test is HasLinkedTxns rather than a status string.
                    List<BillEntity> childEntities = allBills.Where(x => x.Id == detailedEntity.Id).ToList();
                    // FirstOrDefault returns null when no bill in allBills has the aging row's Id.
                    var refundEntity = childEntities.FirstOrDefault();
                    if (refundEntity != null && refundEntity.HasLinkedTxns)
                    {
                        // This branch clears fields on the bill line (refundEntity) and rewrites its
                        // LineAmount from the aging row's open balance before adding it to the output.
                        refundEntity.LineSalesTaxCode = refundEntity.Rate = refundEntity.Quantity = null;
                        double balanceAmount = 0;
                        // Parses with the current culture; a failed parse leaves 0, which is
                        // written as "0.00".
                        double.TryParse(detailedEntity.AmountInHomeCurrency, out balanceAmount);
                        refundEntity.LineAmount = balanceAmount.ToString("0.00");
                        residualEntities.Add(refundEntity);
                    }
                    else
                    {
                        // Without linked transactions, every matching bill line is written
                        // unchanged.
                        residualEntities.AddRange(childEntities);
                    }
                }
                else
                {
                    TrialBalanceEntity trialBalanceEntity;
                    if ((trialBalanceEntity = entity as TrialBalanceEntity) != null) trialBalanceEntities.Add(trialBalanceEntity);
                }
            }

            var residualMappingConfig = MappingFactory.GetMigrationQBODefaultMapping(QBService.QBSessionManager.Country, Dalteren.PRIVERIO.EntityType.Bill, null).FirstOrDefault();
            FileExporter.ExportToCSVFile<BillEntity>(residualEntities.Cast<PRIVERIOEntity>().ToList(), residualMappingConfig
                    , Path.Combine(this.m_exportDetails.MigrationFolder, "Bill_ResidualItems.csv"), true);

            #endregion ResidualItems

            return trialBalanceEntities;
        }

        /// <summary>
        /// Appends balancing rows named DALTEREN-TB-BALANCE and returns a new list of the same
        /// objects plus these rows.
        /// </summary>
        private List<PRIVERIOEntity> BalanceCreditAndDebit(List<PRIVERIOEntity> entities)
        {
            double totalDebit = 0, totalCredit = 0;

            List<TrialBalanceEntity> resultEntities = entities.Cast<TrialBalanceEntity>().ToList();
            // These filtered lists are snapshots taken before any row is added, so the new rows
            // never enter their own sums.
            var baseEntities = resultEntities.Where(x => x.Number == "999").ToList();
            var arBaseEntities = resultEntities.Where(x => x.Number == "572").ToList();
            var apBaseEntities = resultEntities.Where(x => x.Number == "651").ToList();

            totalDebit = 0;
            totalCredit = 0;

            // Values that fail to parse, such as null or empty strings, add nothing to the totals.
            baseEntities.ForEach(x =>
            {
                double val;

                if (double.TryParse(x.Debit, out val))
                {
                    totalDebit += val;
                }

                if (double.TryParse(x.Credit, out val))
                {
                    totalCredit += val;
                }
            });

            // Worked example: rows numbered 999 with debits of 100 and credits of 70 give one
            // added row numbered 999 with Credit "30.00". No row is added when the totals are
            // equal.
            if (totalDebit != totalCredit)
            {
                TrialBalanceEntity trialBalanceEntity = new TrialBalanceEntity();

                if (totalDebit < totalCredit)
                {
                    trialBalanceEntity.Debit = (totalCredit - totalDebit).ToString("0.00");
                }
                else
                {
                    trialBalanceEntity.Credit = (totalDebit - totalCredit).ToString("0.00");
                }

                trialBalanceEntity.AccountName = "DALTEREN-TB-BALANCE";
                trialBalanceEntity.DesktopAccountType = "";
                trialBalanceEntity.OnlineAccountType = "";
                trialBalanceEntity.OnlineAccountDetailType = "";
                trialBalanceEntity.Number = "999";
                resultEntities.Add(trialBalanceEntity);
            }

            // Both totals are reset here. The AR loop only adds to totalDebit, so totalCredit is
            // still 0 when the AP loop starts.
            totalDebit = totalCredit = 0;
            arBaseEntities.ForEach(x =>
            {
                double val;
                if (double.TryParse(x.Debit, out val))
                {
                    totalDebit += val;
                }
            });

            // Added even when no row is numbered 572, in which case its Credit is "0.00". It
            // credits the summed debits; for example, debits of 40 and 60 give Credit "100.00".
            TrialBalanceEntity arTrialBalanceEntity = new TrialBalanceEntity();
            arTrialBalanceEntity.Credit = totalDebit.ToString("0.00");
            arTrialBalanceEntity.AccountName = "DALTEREN-TB-BALANCE";
            arTrialBalanceEntity.DesktopAccountType = "";
            arTrialBalanceEntity.OnlineAccountType = "";
            arTrialBalanceEntity.OnlineAccountDetailType = "";
            arTrialBalanceEntity.Number = "572";
            resultEntities.Add(arTrialBalanceEntity);

            // Only the credits of rows numbered 651 are summed, and they come back as a Debit on
            // the new row below, which is also always added.
            apBaseEntities.ForEach(x =>
            {
                double val;
                if (double.TryParse(x.Credit, out val))
                {
                    totalCredit += val;
                }
            });

            TrialBalanceEntity apTrialBalanceEntity = new TrialBalanceEntity();
            apTrialBalanceEntity.Debit = totalCredit.ToString("0.00");
            apTrialBalanceEntity.AccountName = "DALTEREN-TB-BALANCE";
            apTrialBalanceEntity.DesktopAccountType = "";
            apTrialBalanceEntity.OnlineAccountType = "";
            apTrialBalanceEntity.OnlineAccountDetailType = "";
            apTrialBalanceEntity.Number = "651";
            resultEntities.Add(apTrialBalanceEntity);

            return resultEntities.Cast<PRIVERIOEntity>().ToList();
        }

        /// <summary>
        /// Overwrites TrialBalanceDate on every row, including any row that already had its own
        /// date.
        /// </summary>
        private List<PRIVERIOEntity> SetTrialBalanceDate(List<PRIVERIOEntity> entities, string trialBalanceDate)
        {
            List<TrialBalanceEntity> resultEntities = entities.Cast<TrialBalanceEntity>().ToList();

            resultEntities.ForEach(x => x.TrialBalanceDate = trialBalanceDate);
            return resultEntities.Cast<PRIVERIOEntity>().ToList();
        }

        /// <summary>
        /// Matching is exact on three strings; a matched row keeps its amounts, while its name is
        /// replaced and its online type fields are blanked.
        /// </summary>
        private List<PRIVERIOEntity> SetReservesAndSurplus(List<PRIVERIOEntity> entities)
        {
            List<TrialBalanceEntity> resultEntities = entities.Cast<TrialBalanceEntity>().ToList();

            resultEntities.ForEach(x => {
                if (x.OnlineAccountType == "Equity" || x.OnlineAccountType == "EQUITY" || x.OnlineAccountType == "Retained Earnings")
                {
                    x.AccountName = "Retained Earnings / Reserves";
                    x.OnlineAccountType = "";
                    x.OnlineAccountDetailType = "";
                }
            });

            return resultEntities.Cast<PRIVERIOEntity>().ToList();
        }

        /// <summary>
        /// Runs a CustomTxnDetail processor over this export's date range and migration folder, and
        /// discards the result it returns.
        /// </summary>
        private void HandleCustomTxnDetails()
        {
            ExportDetails exportDetails = new ExportDetails()
            {
                EntityDetail = new EntityDetail() { Name = Dalteren.PRIVERIO.EntityType.CustomTxnDetail.ToString(), },
                StartDate = this.m_exportDetails.StartDate,
                EndDate = this.m_exportDetails.EndDate,
                MigrationFolder = m_exportDetails.MigrationFolder,
                AutoEvent = new AutoResetEvent(false)
            };
            OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(Dalteren.PRIVERIO.EntityType.CustomTxnDetail, exportDetails).Process();
        }

        protected override ExportService.Filters.QBQueryFilter GetQueryFilter()
        {
            // This moves the shared StartDate in place, so anything that reads m_exportDetails
            // afterwards sees the date one day earlier.
            if (this.m_exportDetails.IsTrialBalanceFromTheStart)
                m_exportDetails.StartDate = m_exportDetails.StartDate.AddDays(-1);

            // Passes an empty filter collection, so only the entity type, the dates, the report
            // basis and the from-the-start flag shape the query.
            return ESConstants.GetQBQueryFilter(this.m_entityType,
                this.m_exportDetails.StartDate, this.m_exportDetails.EndDate, m_exportDetails.AccountingReportBasis, new ObservableCollection<FilterEntity>(), this.m_exportDetails.IsTrialBalanceFromTheStart);
        }

        /// <summary>
        /// Split and GetMappingConfig come from the base processor; each chunk is written to its
        /// own CSV file.
        /// </summary>
        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            List<List<PRIVERIOEntity>> splittedList = Split(entities);

            MappingConfig mappingConfig = GetMappingConfig();

            int fileCount = 0;
            // fileCount is post-incremented, so the files are named TrialBalance_0.csv,
            // TrialBalance_1.csv and so on, in the order Split returns the chunks.
            splittedList.ForEach(entitiesPerFile =>
            {
                FileExporter.ExportToCSVFile<TrialBalanceEntity>(entitiesPerFile
               , mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("{0}_{1}.csv", this.m_entityType, fileCount++)), true);
            });

            // Returns true no matter how many chunks were written, including none.
            return true;
        }

    }
}
