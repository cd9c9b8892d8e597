/*
 * Builds one credit-card charge or credit from a single statement row. There is no lookup of an
 * existing transaction, so every call creates a new one. The amount columns decide the transaction
 * type, and the amount is stored in positive form. A cloned copy of the row carries that positive
 * amount into the expense-line builder, which supplies the single expense line. Errors from every
 * lookup are gathered in one BuilderContext and thrown together at the end.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Dalteren.Common;
using Dalteren.Mapping;
using ImportService.Builder.Field;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using System.Collections.Generic;
using ImportService.Helper;

namespace ImportService.Builder.Transaction {
    class CreditCardStatementBuilder : PRIVERIOBuilder {
        static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardStatementBuilder));

public static QBEntity GetQBEntity(ImportJob job, String messageId, List<PRIVERIOEntity> priverioEntities) {
            if (job.IsStopped) throw new ImportInterruptedException();
            // Only element 0 is used to build the transaction. The whole list goes to
            // AddToRequestMap.
            CreditCardStatementEntity creditCardStatementEntity = (CreditCardStatementEntity)priverioEntities[0];

            LOG.Debug("Starting ... {0}, {1}, {2}", creditCardStatementEntity.Number, creditCardStatementEntity.RowNumber, messageId);

            ImportSetting importSettings = job.JobContext.ImportSetting;

            CreditCardStatement creditCardStatement = new CreditCardStatement();
            creditCardStatement.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            creditCardStatement.RefNumber =BuilderUtils.TrimActual(creditCardStatementEntity.Number);
            creditCardStatement.TxnDate = creditCardStatementEntity.TxnDate;

            BuilderContext builderContext = new BuilderContext(creditCardStatementEntity.RowNumber, false){
                LineNumber = creditCardStatementEntity.RowNumber
            };

            creditCardStatement.CardAccount = FieldAccountBuilder.GetField(job,builderContext.Init(creditCardStatementEntity.CardAccount, null, QBConstants.QBC_CUST_REF_LIST_ID_TAG, true));
            creditCardStatement.Payee = FieldNameEntityBuilder.GetField(job,builderContext.Init(creditCardStatementEntity.Payee, null, QBConstants.QBNE_CUSTOMER), EntityType.None);

            // This working copy receives the positive amount in ExpAmount, so the expense line is
            // built from it while the header entity keeps its original values.
            CreditCardStatementEntity ccse = (CreditCardStatementEntity)creditCardStatementEntity.Clone();

            // Columns are checked in the order ExpAmount, then Debit, then Credit, and the first
            // non-empty one wins. For ExpAmount the sign decides the type: "-25.00" gives
            // CreditCardCredit and "25.00" gives CreditCardCharge.
            if (!String.IsNullOrEmpty(creditCardStatementEntity.ExpAmount)) {
                var ExpAmount = float.Parse(BuilderUtils.NumberTrim(creditCardStatementEntity.ExpAmount));
                creditCardStatement.EntityType = ExpAmount < 0 ? EntityType.CreditCardCredit : EntityType.CreditCardCharge;
                creditCardStatement.Amount = BuilderUtils.PositiveNumberTrim(creditCardStatementEntity.ExpAmount);
                ccse.ExpAmount = BuilderUtils.PositiveNumberTrim(creditCardStatementEntity.ExpAmount);
            }   

            else if (!String.IsNullOrEmpty(creditCardStatementEntity.Debit)) {
                // A Debit value is always treated as a charge and a Credit value always as a
                // credit, whatever its sign, since only the positive form is kept.
                creditCardStatement.EntityType = EntityType.CreditCardCharge;
                ccse.ExpAmount = BuilderUtils.PositiveNumberTrim(creditCardStatementEntity.Debit);
                creditCardStatement.Amount = BuilderUtils.PositiveNumberTrim(creditCardStatementEntity.Debit);
            } else if (!String.IsNullOrEmpty(creditCardStatementEntity.Credit)) {
                creditCardStatement.EntityType = EntityType.CreditCardCredit;
                creditCardStatement.Amount = BuilderUtils.PositiveNumberTrim(creditCardStatementEntity.Credit);
                ccse.ExpAmount = BuilderUtils.PositiveNumberTrim(creditCardStatementEntity.Credit);
            }
            else builderContext.CreateAndAddError(ErrorConstants.ENTITY_ATTRIBUTES_MISSING, ErrorConstants.errors[ErrorConstants.ENTITY_ATTRIBUTES_MISSING], "CreditAmount|DebitAmount|ExpenseAmount", false);
            // The builder gets a one-element list holding the copy, and only its first resulting
            // line is used.
            var lines = FieldExpenseAccountLineBuilder.GetField(job, new List<PRIVERIOEntity> {ccse}, builderContext);
            if (lines != null && lines.Count>0)
                creditCardStatement.ExpenseAccountLine = lines[0];
            else builderContext.CreateAndAddError(ErrorConstants.ACCOUNT_PARAMETER_MISSING, ErrorConstants.errors[ErrorConstants.ACCOUNT_PARAMETER_MISSING], null, true);

            creditCardStatement.Currency = FieldCurrencyBuilder.GetField(job, builderContext.Init(creditCardStatementEntity.Currency));
            // An explicit exchange rate wins. Otherwise the rate comes from the resolved currency,
            // or stays null if neither is present.
            creditCardStatement.ExchangeRate = creditCardStatementEntity.ExchangeRate ?? creditCardStatement.Currency?.ExgRate;

            creditCardStatement.Memo = creditCardStatementEntity.Memo;

            // Warnings are copied onto the entity before the error check, so they are kept even
            // when the build throws.
            if (builderContext.Warnings?.Count > 0) (creditCardStatementEntity.Warnings ?? (creditCardStatementEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            if (builderContext.ExecutionErrors?.Count > 0) {
                LOG.Debug("Errors-found row[{0}] size[{1}]",  creditCardStatementEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Done .. {0} ", creditCardStatementEntity.RowNumber);
            return creditCardStatement;
        }
    }
}
