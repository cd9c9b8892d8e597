/*
 * Turns purchase line entities into expense account lines. Each row's account is resolved first,
 * and only rows with a resolved account are built. The other field builders then fill in the
 * amount, customer or vendor, class, tax code, sales rep and custom fields. Rows whose account
 * fails are left out, and get an error or warning when they carried an account name and an amount.
 * One builderContext is shared across all rows and is reset through Init before each field lookup.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.Mapping;

namespace ImportService.Builder.Field {
    class FieldExpenseAccountLineBuilder {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldExpenseAccountLineBuilder));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static List<FieldExpenseAccountLine> GetField(ImportJob job, List<PRIVERIOEntity> priverioEntities, BuilderContext builderContext) {
            LOG.Debug("{1CiuEU2fnnpE7NKGIpjKp0kpnjNvFXrj}", new string[] { builderContext.TxnNumber });
            List<FieldExpenseAccountLine> expenseAccountLines = new List<FieldExpenseAccountLine>();
            // A null list yields an empty result.
            if (priverioEntities != null) {
                priverioEntities.ForEach(priverioEntity => {
                    // This is set before any builder call so that messages raised for this row
                    // carry its row number.
                    builderContext.SubLineNumber = priverioEntity.RowNumber;
                    PurchaseLineEntity purchaseLine = (PurchaseLineEntity)priverioEntity;
                    FieldExpenseAccountLine fieldExpenseAccountLine = new FieldExpenseAccountLine();
                    fieldExpenseAccountLine.ExpenseAccount = FieldAccountBuilder.GetField(job, builderContext.Init(purchaseLine.Account, "Account", "", false));
                    // FieldAccountBuilder returns null on failure, hence the null check before
                    // ListID.
                    if ((fieldExpenseAccountLine.ExpenseAccount != null) && (!String.IsNullOrEmpty(fieldExpenseAccountLine.ExpenseAccount.ListID))) {
                        EntityType transactionType = job.JobContext.Entity;
                        // The job's transaction type, not the line, decides the trimming:
                        // statement imports and ApplyNegation always go through
                        // PositiveNumberTrim.
                        if (job.JobContext.ImportSetting.ApplyNegation || (transactionType == EntityType.BankStatement || transactionType == EntityType.CreditCardStatement)) {
                            fieldExpenseAccountLine.Amount = BuilderUtils.PositiveNumberTrim(purchaseLine.ExpAmount);
                        } else {
                            fieldExpenseAccountLine.Amount = BuilderUtils.NumberTrim(purchaseLine.ExpAmount);
                        }
                        fieldExpenseAccountLine.Customer = FieldCustomerBuilder.GetField(job, builderContext.Init(purchaseLine.ExpCustomer));
                        // Billable status is set only for a resolved customer; a name that fails
                        // as a customer is retried as a vendor, which then gets no billable
                        // status.
                        if (fieldExpenseAccountLine.Customer != null && !string.IsNullOrEmpty(fieldExpenseAccountLine.Customer.ListID)) {
                            fieldExpenseAccountLine.BillableStatus = EnumConverterHelper.BillableStatus(purchaseLine.ExpBillableStatus);
                        }
                        if (fieldExpenseAccountLine.Customer == null || string.IsNullOrEmpty(fieldExpenseAccountLine.Customer.ListID)) {
                            fieldExpenseAccountLine.Customer = FieldVendorBuilder.GetField(job, builderContext.Init(purchaseLine.ExpCustomer));
                        }
                        fieldExpenseAccountLine.Class = FieldClassBuilder.GetField(job, builderContext.Init(purchaseLine.ExpClass));
                        fieldExpenseAccountLine.Memo = purchaseLine.ExpMemo;
                        fieldExpenseAccountLine.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(purchaseLine.ExpSalesTaxCode));
                        // Outside the US, with global tax calculation NotApplicable, any tax code
                        // resolved for the line is replaced by the company's default non-taxable
                        // code from the preferences.
                        if(QBService.QBSessionManager.Country != "US" && builderContext.GlobalTaxCalculation == GlobalTaxCalculation.NotApplicable && fieldExpenseAccountLine.SalesTaxCode != null && job.prefs != null && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef != null) {
                            fieldExpenseAccountLine.SalesTaxCode = job.prefs.SalesTaxPreferences.DefaultNonTaxableSalesTaxCodeRef;
                        }
                        fieldExpenseAccountLine.SalesRep = FieldSalesRepBuilder.GetField(job, builderContext.Init(purchaseLine.ExpSalesRep));
                        fieldExpenseAccountLine.CustomFields = CustomFieldBuilder.GetLineCustomField(job, purchaseLine.CustomFields);
                        expenseAccountLines.Add(fieldExpenseAccountLine);
                    } else {
                        // A row with an empty account name is dropped silently. A row with a name
                        // and an amount gets a message: an error in Strict mode, otherwise a
                        // warning on the purchase line itself.
                        if (!string.IsNullOrEmpty(purchaseLine.Account)) {
                            // The ?. is needed because ExpenseAccount is null whenever the account
                            // could not be resolved.
                            if (string.IsNullOrEmpty(fieldExpenseAccountLine.ExpenseAccount?.ListID) && !string.IsNullOrEmpty(purchaseLine.ExpAmount)) {
                                string errMsg = string.Format(ErrorConstants.errors["fa320d606307a13762fb65102208eea8"], purchaseLine.Account);
                                if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.Strict) {
                                    builderContext.CreateAndAddError("fa320d606307a13762fb65102208eea8", errMsg, " Account", true);
                                } else {
                                    purchaseLine.AddWarning(new ErrorMessage(errMsg, "fa320d606307a13762fb65102208eea8", " Account"));
                                }
                            }
                        }
                    }
                });
            }
            LOG.Debug("{1CiuEU2fnnpE7NKGIpjKp0kpnjNvFXsk}", new string[] { builderContext.TxnNumber });
            return expenseAccountLines;
        }
    }
}
