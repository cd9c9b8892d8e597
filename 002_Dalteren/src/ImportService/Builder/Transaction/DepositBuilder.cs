/*
 * Builds a deposit request object from one group of rows, with the first row as the header and
 * every row turned into one deposit line. The update check looks up an existing deposit by TxnID,
 * or by date and ReceivedFrom. A duplicate is rejected, and a found deposit is reused when the
 * insert strategy allows it. Header accounts, currency and optional cash back are resolved through
 * a shared BuilderContext before the lines are built. Errors collected in that context abort the
 * build with ImportException, and warnings are copied to the first row.
 */
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class DepositBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(DepositBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // The first row holds the header values; an empty list or a row of another type throws
            // here.
            DepositEntity entity = (DepositEntity)priverioEntities[0];
            entity.Number = BuilderUtils.TrimActual(entity.Number);
            LOG.Debug("<== Create new Deposit {0} at row: {1} for messageID: {2}", entity.Number, entity.RowNumber, messageId);

            ImportSetting importSettings = job.JobContext.ImportSetting;
            Deposit deposit = null;
            string importType = null;

            string duplicateRemarks = CheckForUpdate(job, EntityType.Deposit, entity);
            if (!string.IsNullOrEmpty(duplicateRemarks))
            {
                bool byTxnID = importSettings.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                // There is no reference-number search here: any strategy other than TXN_ID matches
                // on transaction date plus the ReceivedFrom name.
                string qbXMLMsg = byTxnID ?
                    FindTxnById(Lists.Deposit, entity.Id) :
                    FindTxnByDateAndEntity(Lists.Deposit, entity.TxnDate, importSettings.DateFormat, entity.ReceivedFrom, null);                    
                XmlSerializer serializer = new XmlSerializer(typeof(Deposit));
                XmlReader reader = GetXMLReader(qbXMLMsg, Fields.DepositRet._tagName, Fields.DepositRet.TxnID.tagName);
                // With no matching DepositRet the reader is null, so deposit stays null and the
                // add path is taken.
                deposit = reader != null ? (Deposit)serializer.Deserialize(reader.ReadSubtree()) : null;

                if (CheckAndAlertDuplicate(job.JobContext, deposit))
                {
                    LOG.Debug("<== Found A duplcate, Ignore to import this entity. row number: {0}", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // RefNumber is set only on a new deposit, so an update leaves the stored value
            // unchanged.
            if (importSettings.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.INSERT
                || deposit == null)
            {
                LOG.Debug("<== Attempting to new DepositAdd entity. rowNumber: {0}", entity.RowNumber);
                deposit = new Deposit();
                deposit.RefNumber = entity.Number;
            }
            else
            {
                LOG.Debug("<== Attempting to {0} DepositMod entity. rowNumber: {1}", Strings.UPDATE, entity.RowNumber);
                importType = Strings.UPDATE;
            }

            deposit.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            deposit.TxnDate = entity.TxnDate;

            // This context carries only the number and no customer or address, because a deposit
            // has no single customer.
            BuilderContext context = new BuilderContext(entity.Number, false) { LineNumber = entity.RowNumber };
            context.ImportType = importType;

            // The check receives the context after ImportType is set and before any account or
            // currency lookup runs.
            CheckOperationSupported(EntityType.Deposit, context);

            deposit.DepositToAccount = FieldAccountBuilder.GetField(job, context.Init(entity.DepositToAccount, Strings.ACCT_TYPE, Strings.TXN_TYPE_DEPOSIT, true));
            deposit.Currency = FieldCurrencyBuilder.GetField(job, context.Init(entity.Currency));
            // Currency is resolved just above, so a null rate on the row falls back to that
            // currency's exchange rate.
            deposit.ExchangeRate = entity.ExchangeRate ?? deposit.Currency?.ExgRate;
            deposit.Memo = entity.Memo;

            Dalteren.PRIVERIO.FieldRefEntity cashBackAccount = FieldAccountBuilder.GetField(job, context.Init(entity.CashBackAccount));
            // Cash back is added only when the account resolves to a non-empty ListID. An
            // unresolved name leaves CashBack unset, and the row's cash back memo and amount are
            // not used.
            if (cashBackAccount != null && !string.IsNullOrEmpty(cashBackAccount.ListID))
            {
                deposit.CashBack = new CashBack();
                deposit.CashBack.Account = cashBackAccount;
                deposit.CashBack.Memo = entity.CashBackMemo;
                deposit.CashBack.Amount = BuilderUtils.NumberTrim(entity.CashBackAmount);
            }

            List<DepositLine> depositLines = new List<DepositLine>();
            // Every row, including the header row, becomes one line. For example, three rows where
            // one has a PaymentTxnID give one linked-payment line and two account lines.
            foreach (DepositEntity lineEntity in priverioEntities)
            {
                DepositLine depositLine = new DepositLine();

                // A row with PaymentTxnID links an existing payment and skips the account, amount
                // and other line columns. If the lookup returns null, the line is still added,
                // with no payment id.
                if (!string.IsNullOrEmpty(lineEntity.PaymentTxnID))
                {
                    LinkedTxn linkedTxn = FieldLinkedTxnBuilder.GetLinkedPayment(job, context.InitLinkTxn(lineEntity.PaymentTxnID, Strings.PAYMENT, true));
                    if (linkedTxn != null)
                        depositLine.PaymentTxnID = linkedTxn.TxnID;
                }
                else
                {
                    depositLine.Account = FieldAccountBuilder.GetField(job, context.Init(lineEntity.DepositFromAccount, null, Strings.DEPOSIT_FROM, true));
                    depositLine.Amount = BuilderUtils.NumberTrim(lineEntity.Amount);
                    depositLine.CheckNumber = lineEntity.CheckNumber;
                    depositLine.Class = Field.FieldClassBuilder.GetField(job, context.Init(lineEntity.TxnClass));
                    depositLine.Entity = Field.FieldNameEntityBuilder.GetField(job, context.Init(lineEntity.ReceivedFrom), EntityType.None);
                    depositLine.Memo = lineEntity.LineMemo;
                    depositLine.PaymentMethod = Field.FieldPaymentMethodBuilder.GetField(job, context.Init(lineEntity.PaymentMethod));
                }
                depositLines.Add(depositLine);
            }

            // Under APPEND, lines already on a fetched deposit are kept and the new ones follow
            // them; otherwise the built list replaces them.
            if (importSettings.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.APPEND && deposit.DepositLines != null && depositLines != null)
            {
                deposit.DepositLines.AddRange(depositLines);
            }
            else if(depositLines != null)
            {
                deposit.DepositLines = depositLines;
            }

            // Warnings go onto the header row, which may need a new list created first.
            if (context.Warnings?.Count > 0)
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            // Any collected error fails the whole deposit, including its lines.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("==> Failed Import for rowNumber: {0} with errorCount: {1}", entity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("==> Success Import for rowNumber: {0}", entity.RowNumber);
            return deposit;
        }

    }
}
