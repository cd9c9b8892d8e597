/*
 * Turns a group of imported rows that share one payment number into a single bill payment, either
 * new or merged into an existing one. The first entity supplies the header fields. Every entity in
 * the group supplies one bill to apply the payment to. When an update check returns a value, an
 * existing payment is looked up by the configured find strategy and deserialized as a check or
 * credit-card payment. Lookups and validation add problems to one BuilderContext, and the errors
 * are thrown together only at the end, so one pass reports every problem in the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.Transaction {
    class BillPaymentBuilder : PRIVERIOBuilder {
        static JobLogger LOG = JobLogger.getLogger(typeof(BillPaymentBuilder));

/// <summary>
/// The list must not be empty. Element 0 is the header row, and every element must be a
/// BillPaymentEntity, because the loop below casts each one.
/// </summary>
public static QBEntity  GetQBEntity(ImportJob job, String messageId, List<PRIVERIOEntity> priverioEntities) {
            if (job.IsStopped) throw new ImportInterruptedException();
            BillPaymentEntity billPaymentEntity = (BillPaymentEntity)priverioEntities[0];

            billPaymentEntity.Number = BuilderUtils.TrimActual(billPaymentEntity.Number);
            LOG.Debug("Starting ... {0}, {1}, {2}", billPaymentEntity.Number, billPaymentEntity.RowNumber, messageId);

            ImportSetting importSettings = job.JobContext.ImportSetting;

            BillPayment billPayment = null;

            // The context key is the payment number, or the row number when the number is empty
            // after trimming, so errors can still be tied to a row.
            BuilderContext builderContext = new BuilderContext((!String.IsNullOrEmpty(billPaymentEntity.Number) ? billPaymentEntity.Number : billPaymentEntity.RowNumber), false) {
                LineNumber = billPaymentEntity.RowNumber
            };

            // This only records the error. The build carries on so that later lookups can add
            // their own errors before the single throw at the end.
            if (string.IsNullOrEmpty(billPaymentEntity.BankAccount) && string.IsNullOrEmpty(billPaymentEntity.CreditCardAccount))
                builderContext.CreateAndAddError(ErrorConstants.ACCOUNT_NOT_FOUND, ErrorConstants.errors[ErrorConstants.ACCOUNT_NOT_FOUND]);

            // A bank account takes precedence. If both accounts are given, the method is "Check",
            // and it falls back to "CreditCard" only when the bank account is empty.
            string paymentMethod = string.IsNullOrEmpty(billPaymentEntity.BankAccount) ? "CreditCard" : "Check";
            string filterName = "Check".Equals(paymentMethod) ? "BillPaymentCheck" : "BillPaymentCreditCard";

            // A non-empty result means an existing transaction should be searched for. TXN_ID
            // searches by Id, BY_REF_NO by Number, and any other strategy by transaction date plus
            // payee.
            if (!String.IsNullOrEmpty(CheckForUpdate(job, EntityType.BillPayment, billPaymentEntity))) {
                bool findByTxnID = importSettings.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool findByRefNo = importSettings.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;

                XmlReader reader = GetXMLReader( findByTxnID ? FindTxnById(filterName + QBConstants.QBWC_FILTER_ID_PATH, billPaymentEntity.Id): 
                                                 (findByRefNo ? FindTxnByRefNo(filterName + QBConstants.QBWC_FILTER_ID_PATH, billPaymentEntity.Number): 
                                                 FindTxnByDateAndEntity(filterName + QBConstants.QBWC_FILTER_ID_PATH, billPaymentEntity.TxnDate, importSettings.DateFormat, billPaymentEntity.Payee, null)),
                    filterName + "QueryRs",filterName + "Ret");

                var serializer = new XmlSerializer( "Check".Equals(paymentMethod) ? typeof(BillPaymentCheck) : typeof(BillPaymentCreditCard));
                // A null reader means no match was found. billPayment then stays null and the code
                // below creates a new payment.
                billPayment = reader != null? ((BillPayment)serializer.Deserialize(reader.ReadSubtree())):  null;

                // A match that counts as a duplicate aborts this group with
                // DuplicateEntityException before anything is built.
                if (PRIVERIOBuilder.CheckAndAlertDuplicate(job.JobContext, billPayment)) {
                    LOG.Debug("Duplicated-entity-found row[{0}]", billPaymentEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            List<FieldAppliedToTxn> appliedTxns = null;
            // DUPLICATE always builds a fresh payment, even when a match was found.
            if ( importSettings.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.DUPLICATE || billPayment == null) {
                LOG.Debug("Creating-new-txn row[{0}] ...", billPaymentEntity.RowNumber);
                billPayment = new BillPayment();
                billPayment.RefNumber = billPaymentEntity.Number;
                appliedTxns = new List<FieldAppliedToTxn>();
            } else {
                LOG.Debug("Updating-existing-txn[{0}] row[{1}] ...",  QBConstants.QBC_ID_TAG, billPaymentEntity.RowNumber);
                // OVERRIDE starts with an empty applied list, so the incoming rows replace the
                // existing bill applications. Any other strategy keeps the existing applications
                // and appends the new ones to them.
                appliedTxns = importSettings.InsertStrategy == InsertStrategy.OVERRIDE ? new List<FieldAppliedToTxn>() : (billPayment.AppliedToTxns != null? billPayment.AppliedToTxns : new List<FieldAppliedToTxn>());

                builderContext.ImportType = QBConstants.QBC_ID_TAG;
                // An empty incoming number keeps the existing payment's RefNumber instead of
                // blanking it.
                if (!String.IsNullOrEmpty(billPaymentEntity.Number)) billPayment.RefNumber = billPaymentEntity.Number;
            }
            billPayment.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            billPayment.Payee = FieldVendorBuilder.GetField(job, builderContext.Init(billPaymentEntity.Payee, null, QBConstants.QBNE_CUSTOMER));
            // Bill applications are built only when the payee resolves to a vendor with a ListID.
            // Otherwise this whole block is skipped.
            if(billPayment.Payee != null && !string.IsNullOrEmpty(billPayment.Payee.ListID)) {
                foreach (BillPaymentEntity fa in priverioEntities) {
                    builderContext = builderContext.InitLinkTxn(fa.BillNumber, QBConstants.QBC_BILL, true);
                    builderContext.LinkedTxnEntity  = billPayment.Payee?.ListID;
                    // A bill that cannot be resolved gives a null linkedTxn and is skipped for
                    // that row. An error appears only if the list ends up empty.
                    LinkedTxn linkedTxn = FieldLinkedTxnBuilder.GetLinkedBill(job, builderContext.InitLinkTxn(fa.BillNumber, QBConstants.QBC_BILL, true), out Bill bill);
                    if (linkedTxn != null) {
                        // Rows are merged only into an entry for the same bill that already has at
                        // least one set credit. A second row for a bill without credits gets its
                        // own entry further down.
                        FieldAppliedToTxn fieldAppliedToTxn = appliedTxns.FirstOrDefault(x => x.TxnID == linkedTxn.TxnID && x.SetCredits.Count > 0);
                        if (fieldAppliedToTxn != null) {
                            var vendorCreditAmount = BuilderUtils.NumberTrim(fa.VendorCreditAmount);
                            if ( !string.IsNullOrEmpty( fa.VendorCreditNo) && !string.IsNullOrEmpty( vendorCreditAmount)) {
                                var setCredit = FieldSetCreditBuilder.GetField( fa.VendorCreditNo, vendorCreditAmount);
                                if ( setCredit != null) {
                                   var existingAmount = BuilderUtils.ConvertToNumber(fieldAppliedToTxn.Amount); 
                                   var appliedAmount = BuilderUtils.ConvertToNumber(fa.Amount); 
                                   var totalAmount = existingAmount + appliedAmount;
                                   // For example, an existing 100 plus a row amount of 50.5 gives
                                   // "150.5". With the "#.##" custom format a total of 0 is
                                   // written as an empty string.
                                   fieldAppliedToTxn.Amount = totalAmount.ToString("#.##");
                                   fieldAppliedToTxn.SetCredits.Add( setCredit);
                                   // continue skips creating a separate entry, so the credit and
                                   // its amount count once, on the merged entry.
                                   continue;
                                }
                            }
                        }
                        FieldAppliedToTxn appliedTxn = new FieldAppliedToTxn {
                            TxnID = linkedTxn.TxnID,
                            TxnDate = linkedTxn.TxnDate,
                            TxnType = EntityType.Bill.ToString(),
                            Amount = BuilderUtils.NumberTrim(fa.Amount),
                            DiscountAccount = FieldAccountBuilder.GetField(job,builderContext.Init(fa.DiscountAccount, QBConstants.QBC_BILLPAYMENTITEMADD_SHORTNAME, "BillingRate", false)),
                            DiscountAmount = BuilderUtils.NumberTrim(fa.DiscountAmount),
                            DiscountClass = FieldClassBuilder.GetField(job,builderContext.Init(fa.DiscountClass)),
                        };
                        // A set credit is attached only when both the credit number and its
                        // trimmed amount are present.
                        var forsetCreditAmount = BuilderUtils.NumberTrim(fa.VendorCreditAmount);
                        if ( !string.IsNullOrEmpty( fa.VendorCreditNo) && !string.IsNullOrEmpty( forsetCreditAmount)) {
                            var setCredit = FieldSetCreditBuilder.GetField( fa.VendorCreditNo, forsetCreditAmount);
                            if ( setCredit != null)
                                appliedTxn.SetCredits.Add( setCredit);
                        }
                        appliedTxns.Add(appliedTxn);
                    }
                }
                // In the update path, entries carried over from the existing payment also count,
                // so this error means nothing was carried over and no bill resolved.
                if (appliedTxns.Count == 0 ) builderContext.CreateAndAddError(ErrorConstants.LINKED_BILL_NOT_FOUND, ErrorConstants.errors[ErrorConstants.LINKED_BILL_NOT_FOUND], QBConstants.QBC_BILL);
                else {
                    appliedTxns?.ForEach(x => {
                        // Each application needs either a non-zero amount or set credits that sum
                        // to non-zero. For example, an amount of 0 with one credit of 20 passes.
                        if (BuilderUtils.ConvertToNumber(x.Amount) == 0.0f && FieldSetCreditBuilder.GetSumAmount(x.SetCredits) == 0.0f) builderContext.CreateAndAddError(ErrorConstants.AMOUNT_MISSING, ErrorConstants.errors[ErrorConstants.AMOUNT_MISSING], "CreditAmount|DebitAmount|ExpenseAmount");
                    });

                    billPayment.AppliedToTxns = appliedTxns;
                }
            }

            billPayment.PaymentMethod = paymentMethod;
            billPayment.APAccount = FieldAccountBuilder.GetField(job, builderContext.Init(billPaymentEntity.APAccount, null, "", false));
            if (billPayment.APAccount == null) {
                // When no AP account is given or resolved, the AP account of the bill linked from
                // the first row's BillNumber is reused. If that bill is not found, the AP account
                // stays null.
                FieldLinkedTxnBuilder.GetLinkedBill(job, builderContext.InitLinkTxn(billPaymentEntity.BillNumber, QBConstants.QBC_BILL, true), out Bill linkedBill);
                billPayment.APAccount = linkedBill?.APAccount;
            }
            billPayment.TxnDate = billPaymentEntity.TxnDate;
            billPayment.ExchangeRate = billPaymentEntity.ExchangeRate;
            // The final flag is true only for the account that matches the chosen payment method.
            billPayment.BankAccount = FieldAccountBuilder.GetField(job,builderContext.Init(  billPaymentEntity.BankAccount, QBConstants.QBC_BANKACCOUNTREF_SHORTNAME, "BankAccount", "Check".Equals(paymentMethod)));
            billPayment.CreditCardAccount = FieldAccountBuilder.GetField(job,builderContext.Init( billPaymentEntity.CreditCardAccount,  "CreditCard", "CreditCardAccount", "CreditCard".Equals(paymentMethod)));
            
            if ((billPayment.BankAccount == null || string.IsNullOrEmpty(billPayment.BankAccount.ListID)) && (billPayment.CreditCardAccount == null || string.IsNullOrEmpty(billPayment.CreditCardAccount.ListID))) {
              builderContext.CreateAndAddError(ErrorConstants.ACCOUNT_NOT_FOUND, ErrorConstants.errors[ErrorConstants.ACCOUNT_NOT_FOUND]);
            } else {
              // The operation type is chosen by whether a BankAccount object exists, not by
              // whether its ListID is filled.
              CheckOperationSupported((billPayment.BankAccount != null) ? EntityType.BillPaymentCheck : EntityType.BillPaymentCreditCard, builderContext);
            }

            billPayment.Memo = billPaymentEntity.Memo;

            // A check with no payment number and no print flag is explicitly marked as not to be
            // printed. Every other case converts the given flag.
            if (string.IsNullOrEmpty(billPaymentEntity.Number) && billPayment.BankAccount != null && string.IsNullOrEmpty(billPaymentEntity.IsToBePrinted)) {
                billPayment.IsToBePrinted = "false";
            } else {
                billPayment.IsToBePrinted = EnumConverterHelper.BooleanString( billPaymentEntity.IsToBePrinted);
            }

            // Warnings are copied onto the header entity before the error check, so they survive
            // even when the build throws.
            if (builderContext.Warnings?.Count > 0) (billPaymentEntity.Warnings ?? (billPaymentEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            if (builderContext.ExecutionErrors?.Count > 0) {
                LOG.Debug("Errors-found row[{0}] size[{1}]",  billPaymentEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Done .. {0} ", billPaymentEntity.RowNumber);
            return billPayment;
        }
    }
}
