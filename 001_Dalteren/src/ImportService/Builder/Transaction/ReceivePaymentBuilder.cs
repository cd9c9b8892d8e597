/*
 * Turns one group of imported rows into a receive-payment transaction. The first row gives the
 * header fields, and each row adds an amount and may name an invoice or a charge the payment is
 * applied to. Lookup, duplicate handling and the choice between new and update follow the same
 * pattern as the other transaction builders; the date-based lookup matches on customer.
 * Applications that point at the same linked transaction are merged into one. The total is the sum
 * of every row's amount, whether or not that row was linked. Errors collected on the shared
 * context are thrown together at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PRIVERIO.QuickBooks.Field;
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.Transaction
{
    class ReceivePaymentBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ReceivePaymentBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            // The list must not be empty. Every entry must be a ReceivePaymentEntity, because the
            // loop and the fallback sum both cast each one.
            ReceivePaymentEntity cddEntity = (ReceivePaymentEntity)priverioEntities[0];

            cddEntity.Number = BuilderUtils.TrimActual(cddEntity.Number);

                LOG.Debug(QBXML_BUILDER_START_MSG, cddEntity.Number, cddEntity.RowNumber, messageId);
            ImportSetting setting = job.JobContext.ImportSetting;
            ReceivePayment txn = null;
            string importType = null;
            // This is the list of payment applications that ends up on the transaction. It is
            // filled below from the merged rows.
            List<FieldAppliedToTxn> appliedtoList = null;
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.ReceivePayment, cddEntity)))
            {

                bool isTxnIdStrategy = (setting.FindTxnStrategy == FindTxnStrategy.TXN_ID);
                bool isNumberStrategy = (setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO);

                var responseXML = isTxnIdStrategy ? FindTxnById("ReceivePaymentQueryRq", cddEntity.Id)
                                : isNumberStrategy ? FindTxnByRefNo("ReceivePaymentQueryRq", cddEntity.Number)
                                : FindTxnByDateAndEntity("ReceivePaymentQueryRq", cddEntity.TxnDate, setting.DateFormat, cddEntity.Customer, null);
                XmlSerializer ser = new XmlSerializer(typeof(ReceivePayment));
                var reader = GetXMLReader(responseXML, "ReceivePaymentQueryRs", "ReceivePaymentRet");
                txn = (reader == null) ? null : (ReceivePayment)ser.Deserialize(reader.ReadSubtree());

                if (CheckAndAlertDuplicate(job.JobContext, txn))
                {
                    LOG.Debug(DUPLICATE_LOG_MSG, cddEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }
            if (setting.InsertStrategy == InsertStrategy.DUPLICATE || txn == null)
            {
                LOG.Debug(NEW_TXN_LOG_MSG, cddEntity.RowNumber);
                txn = new ReceivePayment();
                txn.RefNumber = cddEntity.Number;
                // A new payment starts with no applications.
                appliedtoList = new List<FieldAppliedToTxn>();
            }
            else
            {
                LOG.Debug(SELECTED_TXN_LOG_MSG, EntityType.ReceivePayment.ToString(), cddEntity.RowNumber);
                importType = ImportType.UPDATE;
                // OVERRIDE discards the fetched payment's applications. Any other update strategy
                // keeps them, and the new applications are added after them.
                if (setting.InsertStrategy == InsertStrategy.OVERRIDE)
                {
                    appliedtoList = new List<FieldAppliedToTxn>();
                }
                else
                {
                    appliedtoList = txn.AppliedToTxns ?? new List<FieldAppliedToTxn>();
                }
                // On an update, an empty Number leaves the fetched reference number as it was.
                if (!string.IsNullOrEmpty(cddEntity.Number))
                {
                    txn.RefNumber = cddEntity.Number;
                }
            }
            txn.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            // Header builders share this context, and its ImportType is set before
            // CheckOperationSupported is called.
            BuilderContext context = new BuilderContext(cddEntity.Number)
            {
                LineNumber = cddEntity.RowNumber
            };
            context.ImportType = importType;
            CheckOperationSupported(EntityType.ReceivePayment, context);

            txn.Customer = ImportService.Builder.Field.FieldCustomerBuilder.GetField(job, context.Init(cddEntity.Customer, null, CustomerTemplate, true));

            // This running total becomes TotalAmount. It includes every row's amount, linked or
            // not.
            double payment = 0.00;

            // If no AR account resolves here, it is taken later from the first linked transaction
            // that has one.
            txn.ARAccount = ImportService.Builder.Field.FieldAccountBuilder.GetField(job, context.Init(cddEntity.ARAccount, null, ""));
           
            // Applications are built only for a resolved customer. Otherwise the else branch just
            // sums the amounts and adds no applications.
            if (txn.Customer != null && !string.IsNullOrEmpty(txn.Customer.ListID))
            {
                // Keyed by linked TxnID, so that several rows paying the same invoice or charge
                // become one application.
                Dictionary<string, FieldAppliedToTxn> appliedByTxnId = new Dictionary<string, FieldAppliedToTxn>();
                foreach (ReceivePaymentEntity applied in priverioEntities)
                {
                    LinkedTxn linkedTxn = null;
                    string linkedTxnType = null; 
                    context.LinkedTxnEntity = txn.Customer.ListID;

                    // An invoice number takes precedence over a charge number when a row gives
                    // both. A row with neither is counted toward the total but applied to nothing.
                    if (!string.IsNullOrEmpty(applied.InvoiceNumber))
                    {
                        linkedTxn = FieldLinkedTxnBuilder.GetLinkedInvoice(job, context.InitLinkTxn(applied.InvoiceNumber, ""), cddEntity.Customer);
                        linkedTxnType = EntityType.Invoice.ToString();
                    }
                    else if (!string.IsNullOrEmpty(applied.ChargeNumber))
                    {
                        linkedTxn = FieldLinkedTxnBuilder.GetLinkedCharge(job, context.InitLinkTxn(applied.ChargeNumber, ""));
                        linkedTxnType = EntityType.Charge.ToString();
                    }
                    // Example: a row of 100 linked to an invoice plus a row of 50 with no link
                    // give a TotalAmount of 150 but only one application, for 100.
                    payment = payment + BuilderUtils.ConvertToDoubleNumber(applied.Amount);

                    if (linkedTxn != null)
                    {
                        FieldAppliedToTxn myFieldAppliedToTxn = new FieldAppliedToTxn();
                        myFieldAppliedToTxn.Amount = BuilderUtils.NumberTrim(applied.Amount);
                        linkedTxn.Amount = BuilderUtils.NumberTrim(linkedTxn.Amount);
                        // An invoice application is capped at the Amount returned for the linked
                        // invoice; charges are not capped. Example: applying 120 to an invoice
                        // whose Amount is 100 records 100.
                        if (linkedTxnType == EntityType.Invoice.ToString())
                        {
                            double amount = BuilderUtils.ConvertToDoubleNumber(myFieldAppliedToTxn.Amount);
                            double linkAmount = BuilderUtils.ConvertToDoubleNumber(linkedTxn.Amount);
                            if (amount > linkAmount)
                            {
                                myFieldAppliedToTxn.Amount = linkedTxn.Amount;
                            }
                        }
                        myFieldAppliedToTxn.TxnID = linkedTxn.TxnID;
                        myFieldAppliedToTxn.TxnType = linkedTxn.TxnType;
                        myFieldAppliedToTxn.TxnDate = linkedTxn.TxnDate;
                        if (txn.ARAccount == null)
                        {
                            txn.ARAccount = linkedTxn.ARAccount;
                        }
                        myFieldAppliedToTxn.DiscountAccount = FieldAccountBuilder.GetField(job, context.Init(applied.DiscountAccount, null, ""));
                        myFieldAppliedToTxn.DiscountAmount = BuilderUtils.NumberTrim(applied.DiscountAmount);
                        myFieldAppliedToTxn.DiscountClass = FieldClassBuilder.GetField(job, context.Init(applied.DiscountClass, null, ""));
                        // A repeated TxnID adds this row's amount onto the first application for
                        // it, and this row's discount fields are not used. The sum is written with
                        // double.ToString, without NumberTrim.
                        if (appliedByTxnId.ContainsKey(myFieldAppliedToTxn.TxnID))
                        {
                            FieldAppliedToTxn existingApplied = appliedByTxnId[myFieldAppliedToTxn.TxnID];
                            double targetAmount = BuilderUtils.ConvertToDoubleNumber(existingApplied.Amount) + BuilderUtils.ConvertToDoubleNumber(myFieldAppliedToTxn.Amount);
                            existingApplied.Amount = targetAmount.ToString();
                            appliedByTxnId[myFieldAppliedToTxn.TxnID] = existingApplied;
                        }
                        else
                        {
                            appliedByTxnId.Add(myFieldAppliedToTxn.TxnID, myFieldAppliedToTxn);
                        }
                    }
                }
                // The merged applications are added after any kept ones, in dictionary order.
                if (appliedByTxnId.Count > 0)
                {
                    List<FieldAppliedToTxn> values = appliedByTxnId.Values?.ToList();
                    if (values != null)
                    {
                        appliedtoList.AddRange(values);
                    }
                }
            }
            else
            {
                // With no resolved customer the total is still the sum of all rows, for example
                // rows of 40 and 60 give 100.
                payment = priverioEntities.Sum(e => BuilderUtils.ConvertToDoubleNumber(((ReceivePaymentEntity)e).Amount));
            }
            txn.AppliedToTxns = appliedtoList;

            // When no applications were recorded, the payment is set to auto-apply instead.
            if(txn.AppliedToTxns == null || txn.AppliedToTxns.Count == 0)
            {
                txn.IsAutoApply = EnumConverterHelper.BooleanString("true");
            }

            txn.PaymentMethod = ImportService.Builder.Field.FieldPaymentMethodBuilder.GetField(job, context.Init(cddEntity.PaymentMethod, null, ""));

            txn.TxnDate = cddEntity.TxnDate;
            txn.ExchangeRate = cddEntity.ExchangeRate;
            txn.DepositToAccount = ImportService.Builder.Field.FieldAccountBuilder.GetField(job, context.Init(cddEntity.DepositToAccount, null, ""));
            // The total is written with double.ToString, without NumberTrim, unlike the line
            // amounts.
            txn.TotalAmount = payment.ToString();
            txn.Memo = cddEntity.Memo;
            // Card details are attached only when the number, expiry month, expiry year and name
            // on card are all present and a result block was built. Otherwise the card data is
            // dropped without an error.
            if (cddEntity.CreditCardEnity != null)
            {
                var creditCardEnity = cddEntity.CreditCardEnity;
                CreditCardTxnInputInfo cardChargeTxnInput = FieldCreditCardInfoBuilder.GetField(context, creditCardEnity.CreditCardNumber, creditCardEnity.NameOnCard, creditCardEnity.ExpirationMonth, creditCardEnity.ExpirationYear, creditCardEnity.CreditCardAddress, creditCardEnity.CreditCardPostalCode);
                CreditCardTxnResultInfo txnResultInfo = FieldCreditCardInfoBuilder.GetResultField(context, creditCardEnity.ResultCode, creditCardEnity.ResultMessage, creditCardEnity.CreditCardTransID, creditCardEnity.MerchantAccountNumber, creditCardEnity.PaymentStatus, creditCardEnity.TxnAuthorizationTime);
                if (cardChargeTxnInput != null && !string.IsNullOrEmpty(cardChargeTxnInput.CreditCardNumber) && !string.IsNullOrEmpty(cardChargeTxnInput.ExpirationMonth) && !string.IsNullOrEmpty(cardChargeTxnInput.ExpirationYear) && !string.IsNullOrEmpty(cardChargeTxnInput.NameOnCard) && txnResultInfo != null)
                {
                    CreditCardTxnInfo creditCardTxnInfo = new CreditCardTxnInfo();
                    creditCardTxnInfo.CreditCardTxnInputInfo = cardChargeTxnInput;
                    creditCardTxnInfo.CreditCardTxnResultInfo = txnResultInfo;
                    txn.CreditCardTxnInfo = creditCardTxnInfo;
                }
            }
            // Warnings go to the first row only, since it stands for the whole payment.
            if (context.Warnings?.Count > 0)
            {
                cddEntity.Warnings = cddEntity.Warnings ?? new List<ErrorMessage>();
                cddEntity.Warnings.AddRange(context.Warnings);
            }

            // All header and application errors are raised together in one exception after every
            // field has been tried.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(QBXML_BUILDER_ERROR_MSG, cddEntity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug(QBXML_BUILDER_END_MSG, cddEntity.RowNumber);
            return txn;
        }
    }
}
