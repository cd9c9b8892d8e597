/*
 * Builds a credit card charge or credit from the first imported row. Each call creates a new entry
 * and never searches for an existing one. Which amount column is filled decides the transaction
 * type, and a clone of the row carries the positive amount into FieldExpenseAccountLineBuilder.
 * That builder produces the single expense line. Errors gathered in the BuilderContext are thrown
 * together at the end.
 */
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.IO.Compression;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class CreditCardStatementBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardStatementBuilder));

        /// <summary>
        /// Returns a CreditCardStatement whose EntityType is CreditCardCharge or CreditCardCredit.
        /// Only priverioEntities[0] supplies field values.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            CreditCardStatementEntity entity = (CreditCardStatementEntity)priverioEntities[0];
            LOG.Debug("[{0}], Line[{1}], Start, RequestId[{2}]", entity.Number, entity.RowNumber, messageId);
            ImportSetting setting = job.JobContext.ImportSetting;
            CreditCardStatement entry = new CreditCardStatement();
            entry.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
            entry.RefNumber = BuilderUtils.TrimActual(entity.Number);
            entry.TxnDate = entity.TxnDate;            

            // Keyed by row number alone, even when the row has a ref number.
            var ctx = new BuilderContext(entity.RowNumber)
            {
                LineNumber = entity.RowNumber
            };
            entry.CardAccount = FieldAccountBuilder.GetField(job, ctx.Init(entity.CardAccount, null, Constants.CARD_ACCOUNT_F, required: true));
            entry.Payee = FieldNameEntityBuilder.GetField(job, ctx.Init(entity.Payee, null, Constants.PAYEE_F, required: true), EntityType.None);
            // The clone receives the adjusted amount, so the original row keeps its own amount
            // values.
            var lineEntry = (CreditCardStatementEntity)entity.Clone();
            // ExpAmount takes precedence over Debit, and Debit over Credit. A negative ExpAmount
            // makes a credit: "-25.00" parses to -25, so the type is CreditCardCredit. A text that
            // still fails to parse after NumberTrim makes float.Parse throw FormatException.
            if (!string.IsNullOrEmpty(entity.ExpAmount))
            {
                float amount = float.Parse(BuilderUtils.NumberTrim(entity.ExpAmount));
                entry.EntityType = (amount < 0) ? EntityType.CreditCardCredit : EntityType.CreditCardCharge;
                entry.Amount = BuilderUtils.PositiveNumberTrim(entity.ExpAmount);
                lineEntry.ExpAmount = BuilderUtils.PositiveNumberTrim(entity.ExpAmount);
            } else if (!string.IsNullOrEmpty(entity.Debit))
            {
                entry.EntityType = EntityType.CreditCardCharge;
                lineEntry.ExpAmount = BuilderUtils.PositiveNumberTrim(entity.Debit);
                entry.Amount = BuilderUtils.PositiveNumberTrim(entity.Debit);
            } else if (!string.IsNullOrEmpty(entity.Credit))
            {
                entry.EntityType = EntityType.CreditCardCredit;
                entry.Amount = BuilderUtils.PositiveNumberTrim(entity.Credit);
                lineEntry.ExpAmount = BuilderUtils.PositiveNumberTrim(entity.Credit);
            } else
            {
                // With no amount column filled, EntityType and Amount stay unset, and the error
                // later stops the build.
                ctx.CreateAndAddError(Constants.NO_AMOUNT_F, ErrorConstants.errors[Constants.NO_AMOUNT_F], Constants.AMOUNT, required: false);
            }
            // The line builder receives only the clone, and only the first line it returns is
            // kept.
            List<FieldExpenseAccountLine> expenseAccountLineBuilder = FieldExpenseAccountLineBuilder.GetField(job,
                new List<PRIVERIOEntity>() { lineEntry }, ctx);
            if (expenseAccountLineBuilder != null && expenseAccountLineBuilder.Count > 0)
            {
                entry.ExpenseAccountLine = expenseAccountLineBuilder[0];
            }
            else
            {
                ctx.CreateAndAddError(Constants.NO_EXPENSE_LINE_F, ErrorConstants.errors[Constants.NO_EXPENSE_LINE_F], null, required: true);                
            }
            entry.Currency = FieldCurrencyBuilder.GetField(job, ctx.Init(entity.Currency));
            // The row's exchange rate is used when present. Otherwise the resolved currency's rate
            // is used, or null if there is no currency.
            entry.ExchangeRate = entity.ExchangeRate ?? entry.Currency?.ExgRate;
            entry.Memo = entity.Memo;
            // Warnings are copied to the row before the error check, so they are kept even when
            // the build fails.
            if (ctx.Warnings?.Count > 0)
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(ctx.Warnings);
            if (ctx.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Line[{0}], Caught Exceptions during building Entity. TotalErrorCount[{1}]", entity.RowNumber, ctx.ExecutionErrors?.Count);
                throw new ImportException(ctx.ExecutionErrors);
            }
            LOG.Debug("Line[{0}], Finish building Entity.", entity.RowNumber);            
            return entry;
        }
    }
}
