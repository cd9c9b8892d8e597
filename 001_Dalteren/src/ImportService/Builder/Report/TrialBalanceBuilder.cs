/*
 * Turns the rows of one trial balance import into a single journal entry request. GetQBEntity
 * takes header values from the first row and may find an existing entry to update. It then walks
 * every row, resolving its account and name and sorting it onto the debit or credit side while
 * keeping running totals. All lookups share one BuilderContext: its warnings go onto the first
 * row, and its errors end the call with an ImportException. Callers must pass a non-empty list
 * whose items are all TrialBalanceEntity.
 */
namespace ImportService.Builder.Report
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;
    using ImportService.Builder.Field;
    using ImportService.Builder.List;
    using ImportService.Builder.Transaction;
    using ImportService.PRIVERIO;
    using ImportService.Helper;
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using Dalteren.Mapping;

    internal class TrialBalanceBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(TrialBalanceBuilder));

        /// <summary>
        /// Returns the new or matched JournalEntry. Throws ImportInterruptedException when the job
        /// is stopped and DuplicateEntityException when CheckAndAlertDuplicate flags the match.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                // job is stopped by user, do not continue
                throw new ImportInterruptedException();
            }

            // The first row supplies the number, date and row number for the whole entry; an empty
            // list fails here with an index error.
            JournalEntryEntity journalEntryEntity = ((TrialBalanceEntity)priverioEntities[0]).GetJournalEntryEntity();
            // The trimmed number is written back so the log, the ref-number lookup and the new
            // RefNumber all use the same value.
            journalEntryEntity.Number = BuilderUtils.TrimActual(journalEntryEntity.Number);

            LOG.Debug(
                "( ͡° ͜ʖ ͡°)╭∩╮ ( ͡ಠ ʖ̯ ͡ಠ)  Processing TrialBalance {0} on row {1}. MessageID: {2}",
                journalEntryEntity.Number,
                journalEntryEntity.RowNumber,
                messageId);
            ImportSetting importSetting = (job.JobContext).ImportSetting;

            JournalEntry qbJournalEntry = null;
            string importType = null;

            // The existing-entry lookup runs only when CheckForUpdate returns a non-empty string;
            // otherwise qbJournalEntry stays null and a new entry is built.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.JournalEntry, journalEntryEntity)))
            {
                bool hasValueID = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                // The TXN_ID strategy searches by the row's Id; any other strategy searches by the
                // entry number.
                string res = hasValueID ? FindTxnById(QBEntityType.JOURNAL_ENTRY, journalEntryEntity.Id)
                        : FindTxnByRefNo(QBEntityType.JOURNAL_ENTRY, journalEntryEntity.Number);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(JournalEntry));
                XmlReader reader = GetXMLReader(res, RS_ELEMENT, JOURNAL_ENTRY_RET);
                qbJournalEntry = (reader != null) ? (JournalEntry)xmlSerializer.Deserialize(reader.ReadSubtree()) : null;
                if (CheckAndAlertDuplicate(job.JobContext, qbJournalEntry))
                {
                    LOG.Debug(
                        "  ¯\\_(ツ)_/¯  This record is duplicated and will not be imported. Row: {0}",
                        journalEntryEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // Under DUPLICATE a new entry is built even when a match was found; otherwise the
            // match is updated in place and importType tells CheckOperationSupported this is an
            // update.
            if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || qbJournalEntry == null)
            {
                LOG.Debug(
                    "(ｵಠ‿ʖ‿ಠ)ｵ This record will be imported as a new transaction. Row: {0}",
                    journalEntryEntity.RowNumber);
                qbJournalEntry = new JournalEntry();
                qbJournalEntry.RefNumber = journalEntryEntity.Number;
            }
            else
            {
                LOG.Debug(
                    "(ﾉಥ益ಥ)ﾉ This record will update an existing {0} on row {1}.",
                    "JournalEntry",
                    journalEntryEntity.RowNumber);
                importType = ImportType.UPDATE;
            }

            // The returned request id is the key used later to attach the imbalance message in
            // job.RequestMap, so this call must come before that step.
            qbJournalEntry.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            qbJournalEntry.TxnDate = journalEntryEntity.TxnDate;

            // One context serves every row, so warnings and errors from all rows collect in it.
            BuilderContext context = new BuilderContext(journalEntryEntity.Number, false) { LineNumber = journalEntryEntity.RowNumber };
            context.ImportType = importType;

            CheckOperationSupported(EntityType.JournalEntry, context);

            List<JournalLine> debitLines = null, creditLines = null;
            // With APPEND the matched entry's lines are kept and new rows are added after them;
            // for a new entry both properties are null, so the lists start empty.
            if (importSetting.InsertStrategy == InsertStrategy.APPEND)
            {
                debitLines = qbJournalEntry.DebitLines ?? new List<JournalLine>();
                creditLines = qbJournalEntry.CreditLines ?? new List<JournalLine>();
            }
            else
            {
                debitLines = new List<JournalLine>();
                creditLines = new List<JournalLine>();
            }

            decimal debitTotal = 0;
            decimal creditTotal = 0;

            foreach (TrialBalanceEntity trialBalanceEntity in priverioEntities)
            {
                JournalEntryEntity journalEntity = trialBalanceEntity.GetJournalEntryEntity();
                bool isDebit = true;
                JournalLine line = new JournalLine();
                string accountType = AccountBuilder.AccountType(trialBalanceEntity.DesktopAccountType);

                // SubLineNumber moves to each row so errors from its lookups point at that row.
                context.SubLineNumber = journalEntity.RowNumber;
                line.Account = FieldAccountBuilder.GetField(job, context.Init(journalEntity.Account, true, accountType, "Account", true));

                context.StrictlyFullName = false;
                // Amount takes precedence over Debit, and Debit over Credit; only the Amount
                // column decides the side, through JournalEntryBuilder.isDebit. If all three are
                // empty, an error is recorded and the line stays marked as debit.
                if (!string.IsNullOrEmpty(journalEntity.Amount))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(journalEntity.Amount);
                    isDebit = JournalEntryBuilder.isDebit(journalEntity.Amount);
                }
                else if (!string.IsNullOrEmpty(journalEntity.Debit))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(journalEntity.Debit);
                }
                else if (!string.IsNullOrEmpty(journalEntity.Credit))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(journalEntity.Credit);
                    isDebit = false;
                }
                else
                {
                    context.AppendError("10108", ErrorConstants.errors["10108"]);
                }

                // Customer and vendor accounts get a required entity that defaults to n/a when
                // blank; other account types resolve the entity as optional with EntityType.None.
                if (accountType == FieldAccountBuilder.CUSTOMER)
                {
                    line.Entity = FieldCustomerBuilder.GetField(job, context.Init(string.IsNullOrWhiteSpace(journalEntity.Entity) ? "n/a" : journalEntity.Entity, null, FieldCustomerBuilder.CUSTOMER, true));
                }
                else if (accountType == FieldAccountBuilder.VENDOR)
                {
                    line.Entity = FieldVendorBuilder.GetField(job, context.Init(string.IsNullOrWhiteSpace(journalEntity.Entity) ? "n/a" : journalEntity.Entity, null, FieldVendorBuilder.VENDOR, true));
                }
                else
                {
                    line.Entity = FieldNameEntityBuilder.GetField(job, context.Init(journalEntity.Entity, null, "", false), EntityType.None);
                }
                // Example: debit rows of 100 and 50 and a credit row of 150 give totals of 150 and
                // 150, so no validation message is set.
                if (isDebit)
                {
                    debitTotal += (decimal)BuilderUtils.ParseDoubleExact(line.Amount);
                    debitLines.Add(line);
                }
                else
                {
                    creditTotal += (decimal)BuilderUtils.ParseDoubleExact(line.Amount);
                    creditLines.Add(line);
                }
            }

            // The totals are summed as decimals, so fractional amounts compare without binary
            // rounding error. The imbalance is stored as a validation message on
            // the request, not as an execution error, so it alone does not throw.
            if (debitTotal != creditTotal)
            {
                string ErrorMessage = string.Format(ErrorConstants.errors["10074"], creditTotal, debitTotal);
                job.RequestMap[qbJournalEntry.RequestId].ValidationMessage = ErrorMessage;
            }

            // The lists are assigned back even under APPEND, which fills in a matched entry whose
            // lists were null.
            qbJournalEntry.DebitLines = debitLines;
            qbJournalEntry.CreditLines = creditLines;

            // Throw exception when there is 1 or more errors
            if (context.Warnings?.Count > 0)
            {
                // Warnings do not stop the import; they are copied onto the first row, creating
                // its list when needed.
                journalEntryEntity.Warnings = journalEntryEntity.Warnings ?? new List<ErrorMessage>();
                journalEntryEntity.Warnings.AddRange(context.Warnings);
            }
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(
                    "(ﾉಥ益ಥ)ﾉ this record failed with Row: {0}, error count: {1}",
                    journalEntryEntity.RowNumber,
                    context.ExecutionErrors?.Count);
                // Errors from every row are thrown together, so one failing row rejects the whole
                // entry.
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug(
               "<( ^◡^)> - Ending PRIVERIO line from Import Service for DC: {0}",
               journalEntryEntity.RowNumber);

            return qbJournalEntry;
        }
    }
}
