/*
 * Builds one journal entry for import from a group of parsed rows, taking header values from the
 * first row and one debit or credit line from every row. GetQBEntity can look up an existing entry
 * by transaction id or reference number. It then rejects duplicates, starts a new entry, or
 * updates the found one. Each line's side comes from a signed Amount column or from separate Debit
 * and Credit columns, and the totals of both sides are compared afterwards. An imbalance only sets
 * a validation message on the request. Errors collected in the shared BuilderContext abort the
 * build with an ImportException.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace ImportService.Builder.Transaction
{
    class JournalEntryBuilder : PRIVERIOBuilder
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(JournalEntryBuilder));

        /// <summary>
        /// Returns the built entry. It throws ImportInterruptedException when the job is stopped,
        /// DuplicateEntityException on a reported duplicate, and ImportException when any field or
        /// line recorded an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            JournalEntryEntity journalEntryEntity = (JournalEntryEntity)priverioEntities[0];
            journalEntryEntity.Number = BuilderUtils.TrimActual(journalEntryEntity.Number);
            LOG.Debug("processing journal number ={0}, row no={1} from request {2}", journalEntryEntity.Number, 
                journalEntryEntity.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;


            //duplicate check
            JournalEntry retJournalEntry = null;

            string ifImportType = null;

            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.JournalEntry, journalEntryEntity)))
            {
                bool idMatch = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;

                // Any strategy other than TXN_ID searches by the trimmed reference number.
                string xmlString = idMatch ? FindTxnById(EntityName.JournalEntry, journalEntryEntity.Id) :
                    FindTxnByRefNo(EntityName.JournalEntry, journalEntryEntity.Number);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(JournalEntry));
                XmlReader reader = GetXMLReader(xmlString, ResponseElement.JOURNALENTRYRET, ResponseElement.JOURNALENTRYRET);
                retJournalEntry = reader != null ? (JournalEntry)xmlSerializer.Deserialize(reader.ReadSubtree()) : null;

                if (CheckAndAlertDuplicate(job.JobContext, retJournalEntry))
                {
                    LOG.Debug("Duplicate record, row no = {0}", journalEntryEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // A new entry is started under the INSERT strategy or when no match was found. On
            // update, the found entry's RefNumber is left unchanged.
            if (importSetting.InsertStrategy == InsertStrategy.INSERT || retJournalEntry == null)
            {
                LOG.Debug("Insert record, row no = {0}", journalEntryEntity.RowNumber);
                retJournalEntry = new JournalEntry();
                retJournalEntry.RefNumber = journalEntryEntity.Number;
            }
            else
            {
                LOG.Debug("{0} record, row no = {1}", ImportType.UPDATE, journalEntryEntity.RowNumber);
                ifImportType = ImportType.ALL;
            }

            retJournalEntry.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            retJournalEntry.TxnDate = journalEntryEntity.TxnDate;

            BuilderContext context = new BuilderContext(journalEntryEntity.Number, false)
            { LineNumber = journalEntryEntity.RowNumber };
            context.ImportType = ifImportType;
            // Runs after ImportType is set, so the check can tell whether this build is an update.
            CheckOperationSupported(EntityType.JournalEntry, context);
            retJournalEntry.IsAdjustment = journalEntryEntity.IsAdjustment;
            retJournalEntry.IsHomeCurrencyAdjustment = journalEntryEntity.IsHomeCurrencyAdjustment;

            // Currency, exchange rate and the home-currency flag are set only when the row leaves
            // IsHomeCurrencyAdjustment empty.
            if (string.IsNullOrEmpty(retJournalEntry.IsHomeCurrencyAdjustment))
            {
                retJournalEntry.IsAmountsEnteredInHomeCurrency = journalEntryEntity.IsAmountsEnteredInHomeCurrency;
                retJournalEntry.Currency = Field.FieldCurrencyBuilder.GetField(job, context.Init(journalEntryEntity.Currency));
                retJournalEntry.ExchangeRate = journalEntryEntity.ExchangeRate;
            }

            List<JournalLine> debitLines;
            List<JournalLine> creditLines;
            // APPEND keeps the lines already on the found entry and adds the new ones after them.
            // Every other strategy starts both sides empty.
            if (importSetting.InsertStrategy == InsertStrategy.APPEND)
            {
                debitLines = retJournalEntry.DebitLines ?? new List<JournalLine>();
                creditLines = retJournalEntry.CreditLines ?? new List<JournalLine>();
            }
            else
            {
                debitLines = new List<JournalLine>();
                creditLines = new List<JournalLine>();
            }

            double debitSum = 0, creditSum = 0;
            foreach (JournalEntryEntity entity in priverioEntities)
            {
                bool isDebiet = true;
                JournalLine line = new JournalLine();
                // Points errors and warnings recorded for this line at the row being processed.
                context.SubLineNumber = entity.RowNumber;

                line.Account = Field.FieldAccountBuilder.GetField(job, context.Init(entity.Account, null, CustomField.DEFAULT_FIELD_NAME, true));

         
                // Amount takes precedence over Debit, and Debit over Credit. A signed Amount such
                // as "(40)" becomes a credit through isDebit. A filled Debit column always gives a
                // debit and Credit always a credit. A row with none of the three records error
                // ERR_2311.
                if (!string.IsNullOrEmpty(entity.Amount))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(entity.Amount);
                    isDebiet = isDebit(entity.Amount);                        
                }
                else if (!string.IsNullOrEmpty(entity.Debit))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(entity.Debit);
                }
                else if (!string.IsNullOrEmpty(entity.Credit))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(entity.Credit);
                    isDebiet = false;
                }
                else
                {
                    context.AppendError(ErrRes.ERR_2311, ErrorConstants.errors[ErrRes.ERR_2311], null);
                }

                line.ItemSalesTax = Field.FieldItemSalesTaxBuilder.GetField(job, context.Init(entity.TaxItem));
                line.Entity = Field.FieldNameEntityBuilder.GetField(job, context.Init(entity.Entity), EntityType.None);

                // Billable status is applied only when the entity resolved to a record with a
                // ListID and the row gives a status.
                if (line.Entity != null && !string.IsNullOrEmpty(line.Entity.ListID) && !string.IsNullOrEmpty(entity.BillableStatus))
                {
                    line.BillableStatus = EnumConverterHelper.BillableStatus(entity.BillableStatus);
                }

                line.Class = Field.FieldClassBuilder.GetField(job, context.Init(entity.Class));
                line.Memo = entity.Memo;

                if (isDebiet)
                {
                    debitSum += line.Amount.ParseDoubleExact();
                    debitLines.Add(line);
                }
                else
                {
                    creditSum += line.Amount.ParseDoubleExact();
                    creditLines.Add(line);
                }
            }

            // The two sides are compared with a small tolerance for floating-point rounding. For
            // example, debits of 100 and credits of 99.5 differ by 0.5, so a message with both
            // sums is stored on this request's map entry and the build continues.
            if (Math.Abs(debitSum - creditSum) > 0.000001)
            {
                String message = string.Format(ErrorConstants.errors[ErrRes.ERR_2702], creditSum, debitSum);
                job.RequestMap[retJournalEntry.RequestId].ValidationMessage = message;
            }

            retJournalEntry.DebitLines = debitLines;
            retJournalEntry.CreditLines = creditLines;
            if (context.Warnings?.Count > 0)
            {
                (journalEntryEntity.Warnings ?? (journalEntryEntity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("processing journalEntry in row {0} has build error {1}", journalEntryEntity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("Finished the journal Entry in row {0}", journalEntryEntity.RowNumber);

            return retJournalEntry;
        }

        /// <summary>
        /// Returns false when the amount contains an opening parenthesis, or when it parses to zero
        /// or less after one leading dollar sign is removed. For example, "(25)", "-3" and "0" give
        /// false, while "$25" gives true. Null, empty or unparseable text such as "abc" falls
        /// through to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isDebit(string amount)
        {
            if (!string.IsNullOrEmpty(amount))
            {
                // (1) means -1
                if (amount.IndexOf('(') > -1)
                {
                    return false;
                }

                amount = Regex.Replace(amount, @"^\$", "");

                try
                {
                    if (float.Parse(amount) > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (FormatException)
                {
                }
            }

            return true;
        }
    }
}
