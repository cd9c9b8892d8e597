/*
 * Builds one journal entry from a group of trial-balance rows. The first row supplies the entry's
 * number, id and date. When CheckForUpdate returns a non-empty result, an existing journal entry
 * is looked up, read from XML and checked for duplicates before the code chooses between insert
 * and update. Each row then becomes a debit or credit line, with its account and name resolved by
 * field builders that all share one BuilderContext. The code compares the debit and credit totals,
 * copies context warnings onto the first row, and throws any collected errors as one
 * ImportException.
 */
using ImportService.Builder.Field;
using ImportService.Builder.List;
using ImportService.Builder.Transaction;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using PRIVERIOEnume = Dalteren.PRIVERIO;
using Common = Dalteren.Common;
using Mapping = Dalteren.Mapping;

namespace ImportService.Builder.Report
{
    class TrialBalanceBuilder : PRIVERIOBuilder
    {
        private static Common.JobLogger LOG = Common.JobLogger.getLogger(typeof(TrialBalanceBuilder));

        public static PRIVERIOEnume.QBEntity GetQBEntity(ImportJob job, string messageId, List<Mapping.PRIVERIOEntity> priverioEntities)
        {
            // The stop check runs before anything else, so a stopped job never reaches the lookups
            // or the request map.
            if (job.IsStopped) throw new ImportInterruptedException();
            // Every entity in the list must be a TrialBalanceEntity. The first one's journal-entry
            // view is used for all the header values.
            Mapping.JournalEntryEntity txn = ((Mapping.TrialBalanceEntity)priverioEntities[0]).GetJournalEntryEntity();
            // The number is trimmed before the lookup and before it becomes RefNumber, so the
            // search and a new entry use the same value.
            txn.Number = txn.Number.TrimActual();
            LOG.Debug("TrialBalance Builder, Number {0},  Row {1},  Message {2}", txn.Number, txn.RowNumber, messageId);

            var setting = job.JobContext.ImportSetting;
            PRIVERIOEnume.JournalEntry priverio = null;
            string importType = null;

            // The existing-entry search runs only on a non-empty CheckForUpdate result. Otherwise
            // priverio stays null and the entry is inserted.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, PRIVERIOEnume.EntityType.JournalEntry, txn)))
            {
                // Any strategy other than TXN_ID falls back to a reference-number search.
                var isFindById = setting.FindTxnStrategy == PRIVERIOEnume.FindTxnStrategy.TXN_ID;
                var txns = isFindById ? FindTxnById(PRIVERIOEnume.EntityType.JournalEntry.ToString(), txn.Id)
                    : FindTxnByRefNo(PRIVERIOEnume.EntityType.JournalEntry.ToString(), txn.Number);

                XmlSerializer parser = new XmlSerializer(typeof(PRIVERIOEnume.JournalEntry));
                var reader = GetXMLReader(txns, Constants.JournalEntryTxnRet, Constants.JournalEntryTxnRet);
                priverio = reader == null ? null : (PRIVERIOEnume.JournalEntry)parser.Deserialize(reader.ReadSubtree());

                // The duplicate check comes before the insert or update choice, so a duplicate is
                // rejected even under INSERT_ONLY.
                if (CheckAndAlertDuplicate(job.JobContext, priverio))
                {
                    LOG.Debug("Entity is duplicated, no insert or update {0}", txn.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            //insert
            if (setting.InsertStrategy == PRIVERIOEnume.InsertStrategy.INSERT_ONLY || priverio == null)
            {
                LOG.Debug("To insert Journal Entry {0}", txn.RowNumber);
                // Under INSERT_ONLY a found entry is discarded and a fresh one is built, and
                // importType stays null, so the row counts as an insert.
                priverio = new PRIVERIOEnume.JournalEntry();
                priverio.RefNumber = txn.Number;
            }
            else //update
            {
                LOG.Debug("To update Journal Entry {0}", txn.RowNumber);
                importType = Constants.TypeUpdate;
            }

            // RequestId is the key into job.RequestMap. The balance warning below is stored on
            // that entry.
            priverio.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            priverio.TxnDate = txn.TxnDate;

            //validate and build priverio
            BuilderContext context = new BuilderContext(txn.Number) { LineNumber = txn.RowNumber };

            context.ImportType = importType;
            CheckOperationSupported(PRIVERIOEnume.EntityType.JournalEntry, context);

            List<PRIVERIOEnume.JournalLine> debits = null;
            List<PRIVERIOEnume.JournalLine> credits = null;
            // Under APPEND, new lines are added to the existing entry's lists, or to empty lists
            // when the entry is new. Every other strategy replaces the lines. In both cases the
            // sums below count only the imported rows.
            if (setting.InsertStrategy == PRIVERIOEnume.InsertStrategy.APPEND)
            {
                debits = priverio.DebitLines ?? new List<PRIVERIOEnume.JournalLine>();
                credits = priverio.CreditLines ?? new List<PRIVERIOEnume.JournalLine>();
            }
            else
            {
                debits = new List<PRIVERIOEnume.JournalLine>();
                credits = new List<PRIVERIOEnume.JournalLine>();
            }
            decimal debitSum = 0, creditSum = 0;
            // The first row is included here, so it also produces a line. The foreach cast throws
            // if a row is not a TrialBalanceEntity.
            foreach (Mapping.TrialBalanceEntity t in priverioEntities)
            {
                var item = t.GetJournalEntryEntity();
                var isDebit = true;
                PRIVERIOEnume.JournalLine line = new PRIVERIOEnume.JournalLine();
                // The account type decides both the account lookup and which name builder is used
                // below.
                var atype = AccountBuilder.AccountType(t.DesktopAccountType);

                context.SubLineNumber = item.RowNumber;
                line.Account = FieldAccountBuilder.GetField(job, context.Init(item.Account, true, atype, Constants.AccountExactMatch, true));
                // This is reset right after the account lookup, so the name lookups on the shared
                // context are not held to strict full-name matching.
                context.StrictlyFullName = false;

                // An Amount column takes precedence, then Debit, then Credit. Only Amount's sign,
                // as tested by JournalEntryBuilder.isDebit, can make a line a credit. Example:
                // Amount empty, Debit empty, Credit "250" gives a credit line of 250.
                if (!string.IsNullOrEmpty(item.Amount))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(item.Amount);
                    isDebit = JournalEntryBuilder.isDebit(item.Amount);
                }
                else if (!string.IsNullOrEmpty(item.Debit))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(item.Debit);
                }
                else if (!string.IsNullOrEmpty(item.Credit))
                {
                    line.Amount = BuilderUtils.PositiveNumberTrim(item.Credit);
                    isDebit = false;
                }
                else
                {
                    // The error is recorded but the loop continues, so every row's problems are
                    // gathered before the final throw.
                    context.AppendError(Constants.DefaultErrorCode + 44, ErrorConstants.errors[Constants.DefaultErrorCode + 44]);
                }

                // AR and AP accounts need a customer or vendor, with a default name used when the
                // row's entity is blank. Other accounts take an optional generic name.
                if (atype == Constants.AccountTypeAR)
                    line.Entity = FieldCustomerBuilder.GetField(job, context.Init(string.IsNullOrWhiteSpace(item.Entity) ? Constants.DefaultCustomerName : item.Entity, null, Constants.CustomerIsActive, true));
                else if (atype == Constants.AccountTypeAP)
                    line.Entity = FieldVendorBuilder.GetField(job, context.Init(string.IsNullOrWhiteSpace(item.Entity) ? Constants.DefaultVendorName : item.Entity, null, Constants.VendorIsActive, true));
                else
                    line.Entity = FieldNameEntityBuilder.GetField(job, context.Init(item.Entity, null, "", false));


                // Example: debits of 100 and 50 against one credit of 150 give equal sums, so no
                // warning is added.
                if (isDebit)
                {
                    debitSum += (decimal)BuilderUtils.ParseDoubleExact(line.Amount);
                    debits.Add(line);
                }
                else
                {
                    creditSum += (decimal)BuilderUtils.ParseDoubleExact(line.Amount);
                    credits.Add(line);
                }
            }

            //the balancing rule might be optional in some cases, but for now we leave it as a warning to remind users to adjust.
            if (debitSum != creditSum)
            {
                // The message is formatted with the credit total first and then the debit total.
                // It is stored as a validation message rather than an error, so the entry is still
                // returned.
                string warnMsg = string.Format(ErrorConstants.errors[Constants.DefaultErrorCode + 56], creditSum, debitSum);
                job.RequestMap[priverio.RequestId].ValidationMessage = warnMsg;
            }

            // The lists are assigned after the loop, so under APPEND the entry ends up with its
            // old lines plus the new ones.
            priverio.DebitLines = debits;
            priverio.CreditLines = credits;

            //if there is any warning, append it to the import entity
            if (context.Warnings?.Count > 0)
            {
                (txn.Warnings ??= new List<Mapping.ErrorMessage>()).AddRange(context.Warnings);
            }

            //validation error in builder, throw exception
            if (context.ExecutionErrors?.Count > 0)
            {
                // Warnings are already copied onto the row before this throw, so they are kept
                // even when the build fails.
                LOG.Debug("Has {1} errors in the Journal Entry Builder {0}", txn.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("Journal Entry Builder success {0}", txn.RowNumber);
            return priverio;
        }
    }
}
