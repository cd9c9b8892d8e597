/*
 * Turns the first entity of a row group into a BankStatement transaction. After checking that the
 * job has not been stopped, it resolves the bank account, payment method, payee, expense account
 * line and currency through the Field*Builder helpers, which all share one BuilderContext. The
 * amount columns decide whether the statement is a deposit or a check. Warnings gathered in the
 * context are copied onto the source entity, and any execution error aborts the build with an
 * ImportException, so a statement is returned only when the context holds no errors.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;

namespace ImportService.Builder.Transaction
{
    internal class BankStatementBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BankStatementBuilder));

        // Method to get the QBEntity (BankStatement) from a list of PRIVERIOEntities
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            
            // Only the first entity of the list is read. An empty list makes the indexer throw,
            // and the cast expects a BankStatementEntity.
            var bankStatementEntity = (BankStatementEntity)priverioEntities[0];
            LOG.Debug("Building bank statement for {0}, row {1}, Message Id : {2}", bankStatementEntity.Number, bankStatementEntity.RowNumber, messageId);

            ImportSetting importParam = job.JobContext.ImportSetting;
            var bankStatement = new BankStatement();
            bankStatement.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            bankStatement.TxnDate = bankStatementEntity.TxnDate;

            BuilderContext context = new BuilderContext(bankStatementEntity.RowNumber, false);
            context.LineNumber = bankStatementEntity.RowNumber;

            bankStatement.BankAccount = FieldAccountBuilder.GetField(job, context.Init(bankStatementEntity.BankAccount, null, "Bank Account", true));
            // The clone is what goes to FieldExpenseAccountLineBuilder, so its ExpAmount can be
            // rewritten below with the chosen positive amount instead of writing to
            // bankStatementEntity.
            var expenseAccountLineEntity = (BankStatementEntity)bankStatementEntity.Clone();
            var expAmount = BuilderUtils.ConvertToNumber(bankStatementEntity.ExpAmount);
            // The numeric debit serves only as the guard that lets the Credit column be used when
            // the debit is 0.
            var debit = BuilderUtils.ConvertToNumber(bankStatementEntity.Debit);
            var credit = BuilderUtils.ConvertToNumber(bankStatementEntity.Credit);

            bankStatement.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, context.Init("Check", null, "", false));
            // Case order: a non-empty ExpAmount wins, then Credit but only with a zero debit, then
            // Debit. With none of them an error is recorded and no amount is set. For example,
            // ExpAmount "-25.00" becomes a Check to a Vendor with a positive Amount, while "40"
            // becomes a Deposit from a Customer; a value of 0 also becomes a Check, because only
            // values above zero count as deposits.
            if (!string.IsNullOrEmpty(bankStatementEntity.ExpAmount))
            {
                // float.Parse throws on any text that NumberTrim leaves unreadable, which ends the
                // build outside the context's error list.
                var amountInNumber = float.Parse(BuilderUtils.NumberTrim(bankStatementEntity.ExpAmount));
                bankStatement.EntityType = amountInNumber > 0 ? EntityType.Deposit : EntityType.Check;
                bankStatement.Amount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.ExpAmount);
                bankStatement.Payee = FieldNameEntityBuilder.GetField(job, context.Init(bankStatementEntity.Payee, null, "Payee", true), bankStatement.EntityType == EntityType.Deposit ? EntityType.Customer : EntityType.Vendor);
                expenseAccountLineEntity.ExpAmount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.ExpAmount);
            }
            else if (!string.IsNullOrEmpty(bankStatementEntity.Credit) && debit == 0)
            {
                bankStatement.Payee = FieldNameEntityBuilder.GetField(job, context.Init(bankStatementEntity.Payee, null, "Payee", true), EntityType.Customer);
                bankStatement.EntityType = EntityType.Deposit;
                expenseAccountLineEntity.ExpAmount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.Credit);
                bankStatement.Amount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.Credit);
            }
            else if (!string.IsNullOrEmpty(bankStatementEntity.Debit))
            {
                bankStatement.Payee = FieldNameEntityBuilder.GetField(job, context.Init(bankStatementEntity.Payee, null, "Payee", true), EntityType.Vendor);
                bankStatement.EntityType = EntityType.Check;
                bankStatement.Amount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.Debit);
                expenseAccountLineEntity.ExpAmount = BuilderUtils.PositiveNumberTrim(bankStatementEntity.Debit);
            }
            else
            {
                context.CreateAndAddError(ErrorConstants.GLOBAL_EXP_AMOUNT_EMPTY, ErrorConstants.errors[ErrorConstants.GLOBAL_EXP_AMOUNT_EMPTY], "ExpAmount", false);
            }

            bankStatement.CheckNumber = bankStatementEntity.CheckNumber;
            // The check number doubles as the reference number.
            bankStatement.RefNumber = bankStatementEntity.CheckNumber;
            
            // A non-empty reference marks the statement as not to be printed, using the string
            // "false".
            if(!string.IsNullOrEmpty(bankStatement.RefNumber)) {
                bankStatement.IsToBePrinted = "false";
            }
              
            var expenseAccountLine = FieldExpenseAccountLineBuilder.GetField(
                job, new List<PRIVERIOEntity>() { expenseAccountLineEntity }, context);

            // Only the first returned line is kept. An empty or null result records an error,
            // which later triggers the ImportException.
            if (expenseAccountLine != null && expenseAccountLine.Count > 0)
            {
                bankStatement.ExpenseAccountLine = expenseAccountLine[0];
            }
            else
            {
                context.CreateAndAddError(ErrorConstants.EXP_ACC_LINE_EMPTY, ErrorConstants.errors[ErrorConstants.EXP_ACC_LINE_EMPTY], null, true);
            }

            bankStatement.Currency = FieldCurrencyBuilder.GetField(job, context.Init(bankStatementEntity.Currency, null, "", false));
            // An exchange rate given on the row takes precedence over the resolved currency's
            // rate; if neither is present the value stays null.
            bankStatement.ExchangeRate = bankStatementEntity.ExchangeRate ?? bankStatement.Currency?.ExgRate;
            bankStatement.Description = bankStatementEntity.Description;

            // Payee is still null when no amount case set it or when the lookup in that case
            // returned nothing, so it is resolved again with no entity type.
            if (bankStatement.Payee == null)
            {
                bankStatement.Payee = FieldNameEntityBuilder.GetField(job, context.Init(bankStatementEntity.Payee, null, "Payee", true), EntityType.None);
            }

            // Warnings are appended to the entity's list, which is created first if it is null, so
            // they survive even though the method returns only the statement.
            if (context.Warnings?.Count > 0)
            {
                (bankStatementEntity.Warnings ?? (bankStatementEntity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Error occured during bank statement bulid, row {0}, errors {1}", bankStatementEntity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("Successfully built bank statement, row {0}", bankStatementEntity.RowNumber);
            return bankStatement;
        }
    }
}
