/*
 * Builds one expense-account line for each purchase line row. It resolves the account first, and
 * only when that gives a ListID does it go on to the amount, customer or vendor, class, sales tax
 * code, sales rep and custom fields. A single builder context is reused throughout: SubLineNumber
 * is set for each row, and Init reloads the context with each field's value before that field's
 * lookup. Rows whose account does not resolve are left out of the result.
 */
using ImportService.PRIVERIO;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Collections.Generic;
using Dalteren.Mapping;
using ImportService.Helper;
using QBService;

namespace ImportService.Builder.Field
{
    class FieldExpenseAccountLineBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldExpenseAccountLineBuilder));

        internal static List<FieldExpenseAccountLine> GetField(ImportJob job,
            List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            LOG.Debug(Messages.InvoiceBuilder_SubLine_RowNumberNotSet, builderContext.TxnNumber);
            List<FieldExpenseAccountLine> expenseAccountLines = new List<FieldExpenseAccountLine>();
            // A null list yields an empty result. Each entity is cast to PurchaseLineEntity, so an
            // entity of another type throws here.
            priverioEntities?.ForEach(delegate(PRIVERIOEntity priverioEntity)
            {
                builderContext.SubLineNumber = priverioEntity.RowNumber;
                PurchaseLineEntity expenseLine = (PurchaseLineEntity)priverioEntity;

                FieldExpenseAccountLine dto = new FieldExpenseAccountLine();

                // When this returns null, FieldAccountBuilder has already recorded its own error
                // on the context.
                dto.ExpenseAccount = FieldAccountBuilder.GetField(job, builderContext.Init(expenseLine.Account, QBEntity.ACCOUNT));
                if (dto.ExpenseAccount != null && !string.IsNullOrEmpty(dto.ExpenseAccount.ListID))
                {
                    Dalteren.PRIVERIO.EntityType entityType = job.JobContext.Entity;
                    // Bank and credit card statements, or the ApplyNegation setting, use
                    // PositiveNumberTrim; every other case uses NumberTrim.
                    if (job.JobContext.ImportSetting.ApplyNegation || entityType == EntityType.BankStatement ||
                        entityType == EntityType.CreditCardStatement)
                    {
                        dto.Amount = expenseLine.ExpAmount.PositiveNumberTrim(); //For Bank Statements
                    }
                    else
                    {
                        dto.Amount = expenseLine.ExpAmount.NumberTrim();
                    }

                    dto.Customer = FieldCustomerBuilder.GetField(job, builderContext.Init(expenseLine.ExpCustomer));
                    // The billable status is set only when a customer resolved; a vendor found by
                    // the fallback below gets none.
                    if (dto.Customer != null && !string.IsNullOrEmpty(dto.Customer.ListID))
                    {
                        dto.BillableStatus =
                            EnumConverterHelper.BillableStatus(expenseLine.ExpBillableStatus);
                    }

                    //if there is no customer or supplier trying to update the default vendor
                    //Ex : Some have Customer:Job file Bill and Customer field is not filled

                    if (dto.Customer == null || string.IsNullOrEmpty(dto.Customer.ListID))
                    {
                        // The same column is then tried as a vendor, and any vendor reference
                        // found is stored in the Customer field.
                        dto.Customer = FieldVendorBuilder.GetField(job, builderContext.Init(expenseLine.ExpCustomer));
                    }
                    dto.Class = FieldClassBuilder.GetField(job, builderContext.Init(expenseLine.ExpClass));
                    dto.Memo = expenseLine.ExpMemo;
                    dto.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job,
                        builderContext.Init(expenseLine.ExpSalesTaxCode));

                    // Outside Canada, when global tax calculation is NotApplicable, any non-null
                    // tax code from the row is replaced by the company's default non-taxable code,
                    // but only if the preferences define one.
                    if (QBSessionManager.Country != Strings.CANADA &&
                        builderContext.GlobalTaxCalculation == GlobalTaxCalculation.NotApplicable &&
                        dto.SalesTaxCode != null && job.prefs != null &&
                        job.prefs.SalesTaxPreferences != null &&
                        job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef != null)
                    {
                        dto.SalesTaxCode = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
                    }
                    dto.SalesRep = FieldSalesRepBuilder.GetField(job,
                        builderContext.Init(expenseLine.ExpSalesRep));
                    dto.CustomFields = CustomFieldBuilder.GetLineCustomField(job, expenseLine.CustomFields);
                    expenseAccountLines.Add(dto);
                }
                else
                {
                    // With a blank account column nothing is added here, because
                    // FieldAccountBuilder has already recorded PRIM_STOP. A named account with a
                    // blank amount is also passed over silently.
                    if (!string.IsNullOrEmpty(expenseLine.Account))
                    {
                        if (string.IsNullOrEmpty(dto.ExpenseAccount?.ListID) &&
                            !string.IsNullOrEmpty(expenseLine.ExpAmount))
                        {
                            string msg = string.Format(ErrorConstants.errors[ErrorList.REF_NOT_FOUND], expenseLine.Account);
                            // Under STOP_ON_ERROR the miss becomes an error on the context; in any
                            // other mode it is only a warning attached to that row.
                            if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.STOP_ON_ERROR)
                            {
                                builderContext.CreateAndAddError(ErrorList.REF_NOT_FOUND, msg,
                                    Fields.ACCOUNT_REF,true);
                            }
                            else
                                priverioEntity.AddWarning(new ErrorMessage(msg, ErrorList.REF_NOT_FOUND, Fields.ACCOUNT_REF));
                        }
                    }
                }
            });
            LOG.Debug(Messages.InvoiceBuilder_SubLine_RowNumberNotSet, builderContext.TxnNumber);
            return expenseAccountLines;
        }
    }
}
