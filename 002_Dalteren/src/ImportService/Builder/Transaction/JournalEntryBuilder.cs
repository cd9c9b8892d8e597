/*
 * Builds one journal entry from a group of parsed rows: the first row supplies the header fields
 * and every row in the group, including that first one, becomes one debit or credit line. When
 * CheckForUpdate returns a non-empty value, an existing entry is found by transaction id or
 * reference number and checked for duplicates. The DUPLICATE strategy, or a failed lookup, creates
 * a new entry. Each line's side is decided from the Amount sign via isDebit or from the
 * Debit/Credit columns. Unequal totals are stored as a validation message on the request map
 * entry, while builder errors abort with an ImportException.
 */
using System;
using System.Collections.Generic;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using System.Text.RegularExpressions;
using ImportService.PRIVERIO;
using ImportService.Builder.Field;
using ImportService.Helper;
using System.Xml.Serialization;
using System.Xml;
using Dalteren.Common;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Transaction
{
    class JournalEntryBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(JournalEntryBuilder));

        #region GetQBEntity

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();

            JournalEntryEntity journalEntryEntity = (JournalEntryEntity)priverioEntities[0];
            journalEntryEntity.Number = BuilderUtils.TrimActual(journalEntryEntity.Number);
            LOG.Debug("Invoice #{0}, Line #[{1}] Process start for Invoice rowNumber: {2}", journalEntryEntity.Number, journalEntryEntity.RowNumber, messageId);
            ImportSetting importSetting = job.JobContext.ImportSetting;
            Dalteren.PRIVERIO.JournalEntry journalEntry = null;
            String importType = null;
            if (!String.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.JournalEntry, journalEntryEntity)))
            {
                bool findByTxnId = (importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID);

                // Only TXN_ID is checked here; every other strategy, including date-based ones,
                // searches by reference number.
                string responseTxt = findByTxnId ? FindTxnById(PRIVERIOBuilder.JOURNAL_ENTRY_QUERY_RQ, journalEntryEntity.Id) : FindTxnByRefNo(PRIVERIOBuilder.JOURNAL_ENTRY_QUERY_RQ, journalEntryEntity.Number);

                XmlSerializer serializer = new XmlSerializer(typeof(JournalEntry));

                XmlReader reader = PRIVERIOBuilder.GetXMLReader(responseTxt, PRIVERIOBuilder.RS_ELEMENT, PRIVERIOBuilder.JOURNAL_ENTRY_RET);
                // A null reader leaves journalEntry null, which makes the code below create a new
                // entry.
                journalEntry = (reader != null) ? (JournalEntry)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (CheckAndAlertDuplicate(job.JobContext, journalEntry))
                {
                    LOG.Debug("Invoice inserted as duplicate for Invoice #[{0}]", journalEntryEntity.RowNumber);
                    throw new DuplicateEntityException();
                }

            }
            // DUPLICATE always creates a new entry; otherwise a found entry is updated and keeps
            // its existing RefNumber.
            if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || journalEntry == null)
            {
                LOG.Debug("Invoice insert has started for Invoice #[{0}]", journalEntryEntity.RowNumber);
                journalEntry = new Dalteren.PRIVERIO.JournalEntry();
                journalEntry.RefNumber = journalEntryEntity.Number;
            }
            else
            {
                LOG.Debug("Invoice update has started for Invoice #[{0}]", journalEntryEntity.RowNumber);
                importType = "Update";
            }

            // The RequestId is the key later used to attach a debit/credit mismatch message to
            // this entry's request map record.
            journalEntry.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            journalEntry.TxnDate = journalEntryEntity.TxnDate;

            BuilderContext builderContext = new BuilderContext(journalEntryEntity.Number, false);
            builderContext.LineNumber = journalEntryEntity.RowNumber;
            builderContext.ImportType = importType;

            // Called after ImportType is set, so the check sees whether this is an update.
            CheckOperationSupported(EntityType.JournalEntry, builderContext);
            
            journalEntry.IsAdjustment = journalEntryEntity.IsAdjustment;
            journalEntry.IsHomeCurrencyAdjustment = journalEntryEntity.IsHomeCurrencyAdjustment;
            // Currency, home-currency amounts and exchange rate are set only when
            // IsHomeCurrencyAdjustment is empty.
            if (string.IsNullOrEmpty(journalEntry.IsHomeCurrencyAdjustment))
            {
                journalEntry.IsAmountsEnteredInHomeCurrency = journalEntryEntity.IsAmountsEnteredInHomeCurrency;
                journalEntry.Currency = FieldCurrencyBuilder.GetField(job, builderContext.Init(journalEntryEntity.Currency, null, "",false));
                journalEntry.ExchangeRate = journalEntryEntity.ExchangeRate;
            }
            
            var debitLines  = (List<JournalLine>)null;  
            var creditLines = (List<JournalLine>)null;
            // With APPEND, lines are added to the found entry's existing lists; any other strategy
            // starts from empty lists that replace them.
            if (importSetting.InsertStrategy == InsertStrategy.APPEND)
            {
                debitLines = journalEntry.DebitLines == null ? new List<JournalLine>() : journalEntry.DebitLines;
                creditLines = journalEntry.CreditLines == null ? new List<JournalLine>() : journalEntry.CreditLines; ;
            }
            else
            {
                debitLines = new List<JournalLine>();
                creditLines = new List<JournalLine>();
            }
            decimal creditSum = 0; decimal debitSum = 0;
            // Every row, including the header row, becomes one line; all rows must be
            // JournalEntryEntity or the cast throws.
            foreach (JournalEntryEntity item in priverioEntities)
            {
                bool isDebitLine = true;
                JournalLine journalLine = new JournalLine();
                // SubLineNumber points errors and warnings from the field builders at the row
                // being processed.
                builderContext.SubLineNumber = item.RowNumber;

                journalLine.Account = FieldAccountBuilder.GetField(job, builderContext.Init(item.Account, null, PreferencesConstant.DQBT_IMPORT_OF_JOURNAL_TRANSACTION,true));

                // Amount takes precedence and its sign picks the side; otherwise Debit, then
                // Credit, is used. A row with none of these records an error but the loop
                // continues, so every row's errors are reported together.
                if (!String.IsNullOrEmpty(item.Amount))
                {
                    journalLine.Amount = BuilderUtils.PositiveNumberTrim(item.Amount);
                    isDebitLine = isDebit(item.Amount);
                }
                else if (!String.IsNullOrEmpty(item.Debit))
                    journalLine.Amount = BuilderUtils.PositiveNumberTrim(item.Debit);
                else if (!String.IsNullOrEmpty(item.Credit))
                {
                    journalLine.Amount = BuilderUtils.PositiveNumberTrim(item.Credit);
                    isDebitLine = false;
                }
                else
                    builderContext.AppendError(ErrorConstants.ERR_AMOUNT_MISSING, ErrorConstants.errors[ErrorConstants.ERR_AMOUNT_MISSING]);

                journalLine.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, builderContext.Init(item.TaxItem));
                journalLine.Entity = FieldNameEntityBuilder.GetField(job, builderContext.Init(item.Entity), EntityType.None);
                // BillableStatus is set only when the entity resolved to a ListID and the row
                // gives a status.
                if (journalLine.Entity != null && !string.IsNullOrEmpty(journalLine.Entity.ListID) && !string.IsNullOrEmpty(item.BillableStatus))
                    journalLine.BillableStatus = EnumConverterHelper.BillableStatus(item.BillableStatus);
                journalLine.Class = FieldClassBuilder.GetField(job, builderContext.Init(item.Class));
                journalLine.Memo = item.Memo;

                // Sums are built per side, for example a debit of 100 against credits of 60 and 40
                // gives 100 and 100.
                if (isDebitLine)
                {
                    debitSum += (decimal)BuilderUtils.ParseDoubleExact(journalLine.Amount);
                    debitLines.Add(journalLine);
                }
                else
                {
                    creditSum += (decimal)BuilderUtils.ParseDoubleExact(journalLine.Amount);
                    creditLines.Add(journalLine);
                }
            }
            // A mismatch does not stop the import; the message, formatted with the credit total
            // then the debit total, is stored on the request map record.
            if (debitSum != creditSum)
            {
                var validationMsg = string.Format(ErrorConstants.errors[ErrorConstants.ERR_TOTAL_DEBIT_CREDIT], creditSum, debitSum);
                job.RequestMap[journalEntry.RequestId].ValidationMessage = validationMsg;
            }

            journalEntry.DebitLines = debitLines;
            journalEntry.CreditLines = creditLines;
            if (builderContext.Warnings != null && builderContext.Warnings.Count > 0)
            {
                journalEntryEntity.Warnings = journalEntryEntity.Warnings == null ? new List<ErrorMessage>() : journalEntryEntity.Warnings;
                journalEntryEntity.Warnings.AddRange(builderContext.Warnings);
            }
            // Errors from any row abort the whole entry, after warnings were saved on the header
            // entity.
            if (builderContext.ExecutionErrors != null && builderContext.ExecutionErrors.Count > 0)
            {
                LOG.Debug("Invoice not inserted because of validation errors for Invoice #[{0}]. Error count - [{1}]", journalEntryEntity.RowNumber, (builderContext.ExecutionErrors != null) ? builderContext.ExecutionErrors.Count : 0);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug("Invoice insertion has completed for Invoice #[{0}]", journalEntryEntity.RowNumber);
            return journalEntry;
        }
        #endregion //GetQBEntity

        #region isDebit

        // Check whether isDebit line.
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool isDebit(string amount)
        {
            // An empty or null amount skips the parsing and falls through to the debit result at
            // the end.
            if (!String.IsNullOrEmpty(amount))
            {
                // Any parenthesis marks a negative in accounting notation, so "(250.00)" is a
                // credit.
                if (amount.IndexOf('(') > -1)
                    return false;

                // Removes dollar signs, commas and closing parentheses, so "$1,250.00" becomes
                // "1250.00" and parses to 1250, a debit.
                amount = Regex.Replace(amount, "[$,)]", "");

                try
                {
                    // Only values above zero are debits: "-40" and "0" both give false, so they
                    // are credits.
                    return float.Parse(amount) > 0;
                }
                catch (FormatException)
                {
                }
            }
            // Empty amounts and strings float.Parse rejects both count as debits.
            return true;
        }

        #endregion //isDebit
    }

}
