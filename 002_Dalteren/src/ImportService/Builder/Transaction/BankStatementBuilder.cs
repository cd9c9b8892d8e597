/*
 * Turns one bank statement row into a single BankStatement transaction, deciding between a deposit
 * and a check from the amount columns. The bank account, payment method, payee, expense line and
 * currency are each resolved through a field builder, and all of them share one BuilderContext
 * that collects warnings and errors. Warnings are copied onto the source row. Recorded errors do
 * not stop the build early: they are checked only at the end, so problems found by several
 * builders are thrown together in one ImportException. A stopped job throws
 * ImportInterruptedException before any work is done.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using ImportService.Builder.Field;
using Dalteren.PRIVERIO;
using Common = Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ImportService.Builder.Transaction
{
    class BankStatementBuilder : PRIVERIOBuilder
    {
        private static Common.JobLogger LOG = Common.JobLogger.getLogger(typeof(BankStatementBuilder));
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // Only the first entity is read, so the list must hold at least one row.
            BankStatementEntity bankStatementEntity = (BankStatementEntity)priverioEntities[0];
            LOG.Debug("BankStatement[Id={0},RownNumber={1},MessageId={2}]", bankStatementEntity.Number, bankStatementEntity.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;

            BankStatement qbEntity = new BankStatement()
            {
                RequestId = AddToRequestMap(job, priverioEntities, messageId),
                TxnDate = bankStatementEntity.TxnDate
            };

            BuilderContext context = new BuilderContext(bankStatementEntity.RowNumber)
            {
                LineNumber = bankStatementEntity.RowNumber
            };

            qbEntity.BankAccount = FieldAccountBuilder.GetField(job, context.Init(bankStatementEntity.BankAccount, null, "BankAccount"));

            // The expense-line builder is given this clone so that its ExpAmount can be rewritten
            // to the positive amount without changing the original row, which later receives the
            // warnings.
            BankStatementEntity bankStatementEntityCopy = (BankStatementEntity)bankStatementEntity.Clone();

            float expAmount = BuilderUtils.ConvertToNumber(bankStatementEntity.ExpAmount);
            // The parsed debit only decides the credit branch below. A filled Credit with a debit
            // that converts to 0 becomes a deposit; a non-zero Debit falls through to the check
            // branch even when Credit is also filled.
            float debit = BuilderUtils.ConvertToNumber(bankStatementEntity.Debit);
            float credit = BuilderUtils.ConvertToNumber(bankStatementEntity.Credit);

            // Every bank statement row gets the same fixed payment method value.
            qbEntity.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, context.Init("CREDITCARD", null, "", false));

            if (!string.IsNullOrEmpty(bankStatementEntity.ExpAmount))
            {
                // ExpAmount takes priority over Credit and Debit, and its sign picks the type. For
                // example, "-25.00" parses to -25 and gives a Check paid to a Vendor, while
                // "25.00" gives a Deposit from a Customer. Zero is not greater than 0, so it also
                // becomes a Check. The stored amount is always the trimmed positive form.
                float signedAmount = float.Parse(BuilderUtils.NumberTrim(bankStatementEntity.ExpAmount));
                qbEntity.EntityType = signedAmount > 0 ? EntityType.Deposit : EntityType.Check;
                qbEntity.Amount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.ExpAmount);
                qbEntity.Payee = FieldNameEntityBuilder.GetField(job, context.Init(bankStatementEntity.Payee, null, "Payee", true), qbEntity.EntityType == EntityType.Deposit ? EntityType.Customer : EntityType.Vendor);
                bankStatementEntityCopy.ExpAmount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.ExpAmount);
            }
            else if (!string.IsNullOrEmpty(bankStatementEntity.Credit) && debit == 0)
            {
                qbEntity.Payee = FieldNameEntityBuilder.GetField(job, context.Init(bankStatementEntity.Payee, null, "Payee", true), EntityType.Customer);
                qbEntity.EntityType = EntityType.Deposit;
                bankStatementEntityCopy.ExpAmount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.Credit);                
                qbEntity.Amount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.Credit);
            }
            else if (!string.IsNullOrEmpty(bankStatementEntity.Debit))
            {
                qbEntity.Payee = FieldNameEntityBuilder.GetField(job, context.Init(bankStatementEntity.Payee, null, "Payee", true), EntityType.Vendor);
                qbEntity.EntityType = EntityType.Check;
                qbEntity.Amount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.Debit);
                bankStatementEntityCopy.ExpAmount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.Debit);
            }
            else
            {
                // When no amount column is filled, the error is only recorded so that later fields
                // are still checked. The payee is then resolved further down with EntityType.None.
                context.CreateAndAddError("Error_Something_is_missing", ErrorConstants.errors["Error_Something_is_missing"]);
            }

            qbEntity.CheckNumber = bankStatementEntity.CheckNumber;
            // The check number fills both CheckNumber and RefNumber. Whenever it is present, the
            // transaction is marked as not to be printed.
            qbEntity.RefNumber = bankStatementEntity.CheckNumber;

            if (!string.IsNullOrEmpty(qbEntity.RefNumber))
                qbEntity.IsToBePrinted = "0";

            // Only the first returned line is used. It is built from the copy, whose ExpAmount
            // holds the positive amount chosen above.
            List<FieldExpenseAccountLine> expenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, new List<PRIVERIOEntity> { bankStatementEntityCopy }, context);
            if (expenseAccountLines != null && expenseAccountLines.Count > 0)
                qbEntity.ExpenseAccountLine = expenseAccountLines[0];
            else
                context.CreateAndAddError("Error_Expense_account_is_missing", ErrorConstants.errors["Error_Expense_account_is_missing"], null, true);

            qbEntity.Currency = FieldCurrencyBuilder.GetField(job, context.Init(bankStatementEntity.Currency, null, "", false));
            // The row's own exchange rate wins, then the resolved currency's rate. If neither
            // exists, the rate stays null.
            qbEntity.ExchangeRate = bankStatementEntity.ExchangeRate ?? qbEntity.Currency?.ExgRate;
            qbEntity.Description = bankStatementEntity.Description;

            if (qbEntity.Payee == null)
                qbEntity.Payee = FieldNameEntityBuilder.GetField(job, context.Init(bankStatementEntity.Payee, null, "Payee", true), EntityType.None);

            if (context.Warnings?.Count > 0)
                (bankStatementEntity.Warnings ?? (bankStatementEntity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);

            // Any recorded error aborts this row after warnings have been saved, and the
            // transaction is not returned.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Error while building for Bank Statement row {0}\r\nerrors: {1}", bankStatementEntity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug("Built Bank Statement for row {0}", bankStatementEntity.RowNumber);

            return qbEntity;
        }
    }
}
