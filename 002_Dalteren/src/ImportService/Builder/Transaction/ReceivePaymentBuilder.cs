/*
 * Turns one group of parsed receive-payment rows into a QuickBooks ReceivePayment request object.
 * The first row supplies the header fields and drives an optional lookup of an existing payment.
 * The insert strategy then decides between a new payment and updating the found one, including
 * whether its existing applications are kept. When the customer resolves, each row is linked to an
 * invoice or charge, and rows that hit the same transaction are merged into one application.
 * Credit card data is attached only when complete; warnings go to the first row and errors abort
 * with an ImportException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ImportService.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.Common;
using PRIVERIO.QuickBooks.Field;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class ReceivePaymentBuilder: PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ReceivePaymentBuilder));

        /// <summary>
        /// Every element of priverioEntities is cast to ReceivePaymentEntity in the loops below.
        /// The first element also supplies the header fields, the customer and the invoice lookup
        /// customer.
        /// </summary>
        public static Dalteren.PRIVERIO.QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();

            ReceivePaymentEntity entity = (ReceivePaymentEntity)priverioEntities[0];
            entity.Number = BuilderUtils.TrimActual(entity.Number);

            LOG.Debug("Processing ReceivePayment : {0}, at row {1}, entry {2}", entity.Number, entity.RowNumber, messageId);
            ImportSetting Setting = job.JobContext.ImportSetting;
            ReceivePayment ReceivePaymentElem = null;
            string ImportType = null;
            List<FieldAppliedToTxn> AppliedToTxns = null;

            // The existing-payment lookup runs only when CheckForUpdate returns a non-empty value;
            // the query is chosen by the same three find strategies as the other transaction
            // builders.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.ReceivePayment, entity)))
            {
                bool isFindTxnById = Setting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isFindTxnByNumberOnly = Setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                string query = isFindTxnById ? FindTxnById(Constants.QB_RECEIVE_PAYMENT_QUERY, entity.Id) : isFindTxnByNumberOnly ? FindTxnByRefNo(Constants.QB_RECEIVE_PAYMENT_QUERY, entity.Number) : FindTxnByDateAndEntity(Constants.QB_RECEIVE_PAYMENT_QUERY, entity.TxnDate, Setting.DateFormat, entity.Customer);
                System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(ReceivePayment));
                System.Xml.XmlReader reader = GetXMLReader(query, Constants.RECEIVE_PAYMENT_KEYWORD_START, Constants.RECEIVE_PAYMENT_KEYWORD_END);
                // A null reader means nothing matched, so the payment is treated as not found.
                ReceivePaymentElem = (reader != null) ? (ReceivePayment)deserializer.Deserialize(reader.ReadSubtree()) : null;

                if (CheckAndAlertDuplicate(job.JobContext, ReceivePaymentElem))
                {
                    LOG.Debug("DUPLICATE! Row [{0}] receive payment is a duplicate. Skipping!", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            } 
            // DUPLICATE always builds a new payment, even when a matching one was found, and
            // starts with an empty application list.
            if (Setting.InsertStrategy == InsertStrategy.DUPLICATE || ReceivePaymentElem == null)
            {
                LOG.Debug("ADDING! Row [{0}] receive payment not found. Create new receive payment", entity.RowNumber);
                ReceivePaymentElem = new ReceivePayment();
                ReceivePaymentElem.RefNumber = entity.Number;
                AppliedToTxns = new List<FieldAppliedToTxn>();
            }
            else
            {
                LOG.Debug("UPDATING! Row [{0}] receive payment found. Update more field based on insert strategy {1}", Setting.InsertStrategy, entity.RowNumber);
                ImportType = Constants.UPDATE_TYPE;
                // OVERRIDE discards the found payment's applications. Other update strategies keep
                // them and append the new ones after them.
                if (Setting.InsertStrategy == InsertStrategy.OVERRIDE)
                    AppliedToTxns = new List<FieldAppliedToTxn>();
                else
                    AppliedToTxns = ReceivePaymentElem.AppliedToTxns ?? new List<FieldAppliedToTxn>();
                // An empty input number leaves the found payment's reference number unchanged.
                if (!string.IsNullOrEmpty(entity.Number))
                    ReceivePaymentElem.RefNumber = entity.Number;
            }

            ReceivePaymentElem.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            // Built without an entity name; the customer name is supplied per lookup through Init.
            BuilderContext context = new BuilderContext(entity.Number) { LineNumber = entity.RowNumber };
            context.ImportType = ImportType;
            CheckOperationSupported(EntityType.ReceivePayment, context);
            ReceivePaymentElem.Customer = FieldCustomerBuilder.GetField(job, context.Init(entity.Customer, null, Constants.ENTITY_SPEC_NAME, true));

            // Accumulates the raw row amounts. The invoice cap applied further down changes only
            // the application amount, not this total.
            double txnAmount = 0;
            ReceivePaymentElem.ARAccount = FieldAccountBuilder.GetField(job, context.Init(entity.ARAccount, null, "", false));
            // Applications are built only when the customer resolves. Without one, no application
            // is added, and TotalAmount is the sum of the row amounts.
            if (ReceivePaymentElem.Customer != null && !string.IsNullOrEmpty(ReceivePaymentElem.Customer.ListID))
            {

                // Keyed by linked TxnID, so several rows paying the same invoice or charge
                // collapse into one application.
                Dictionary<string, FieldAppliedToTxn> localTxn = new Dictionary<string, FieldAppliedToTxn>();

                foreach (ReceivePaymentEntity subEntity in priverioEntities)
                {

                   LinkedTxn linkedTxn = null;
                   string txnType = null;
                   // Linked-transaction lookups are scoped to the resolved customer's ListID,
                   // reset on every row.
                   context.LinkedTxnEntity = ReceivePaymentElem.Customer.ListID;
                    // An invoice number wins over a charge number when a row has both. A row with
                    // neither adds to the total but creates no application.
                    if(!string.IsNullOrEmpty(subEntity.InvoiceNumber))
                    {
                        // The invoice lookup is given the first row's customer name, not the
                        // current row's.
                        linkedTxn = FieldLinkedTxnBuilder.GetLinkedInvoice(job, context.InitLinkTxn(subEntity.InvoiceNumber,
                                                     "", false),entity.Customer);
                        txnType = Constants.QBO_ENTITY_INVOICE;
                    }
                    else if(!string.IsNullOrEmpty(subEntity.ChargeNumber))
                    {
                        linkedTxn = FieldLinkedTxnBuilder.GetLinkedCharge(job, context.InitLinkTxn(subEntity.ChargeNumber,
                                                     "", false));
                        txnType = Constants.QB_CHARGE;
                    }
                    txnAmount += BuilderUtils.ConvertToDoubleNumber(subEntity.Amount);
                    if(linkedTxn != null)
                    {
                        FieldAppliedToTxn sub = new FieldAppliedToTxn();
                        sub.Amount = BuilderUtils.NumberTrim(subEntity.Amount);
                        linkedTxn.Amount = BuilderUtils.NumberTrim(linkedTxn.Amount);
                        if (txnType == Constants.QBO_ENTITY_INVOICE)
                        {
                            double _inputAmount = BuilderUtils.ConvertToDoubleNumber(sub.Amount);
                            double _invoiceAmount = BuilderUtils.ConvertToDoubleNumber(linkedTxn.Amount);
                            // An application cannot exceed the invoice's amount. For example, a
                            // row paying 150 against an invoice of 100 applies 100, while
                            // txnAmount still includes 150.
                            if (_inputAmount > _invoiceAmount) sub.Amount = linkedTxn.Amount;
                        }
                        sub.TxnID = linkedTxn.TxnID;
                        sub.TxnType = linkedTxn.TxnType;
                        sub.TxnDate = linkedTxn.TxnDate;
                        // When no AR account was given, the first linked transaction that resolves
                        // supplies it; later ones do not overwrite it.
                        if (ReceivePaymentElem.ARAccount == null) ReceivePaymentElem.ARAccount = linkedTxn.ARAccount;
                        sub.DiscountAccount = FieldAccountBuilder.GetField(job, context.Init(subEntity.DiscountAccount,
                                                      null, "", false));
                        sub.DiscountAmount = BuilderUtils.NumberTrim(subEntity.DiscountAmount);
                        sub.DiscountClass = FieldClassBuilder.GetField(job, context.Init(subEntity.DiscountClass, null, "", false));

                        // For a repeated TxnID only the amount is added. With rows of 40 and 60 on
                        // one invoice the application becomes "100", and the first row's discount
                        // account, amount and class are kept.
                        if (localTxn.ContainsKey(sub.TxnID))
                        {
                            FieldAppliedToTxn fieldAppliedToTxn = localTxn[sub.TxnID];
                            double amount = BuilderUtils.ConvertToDoubleNumber(fieldAppliedToTxn.Amount) +
                                BuilderUtils.ConvertToDoubleNumber(sub.Amount);
                            fieldAppliedToTxn.Amount = amount.ToString();
                            localTxn[sub.TxnID] = fieldAppliedToTxn;
                        }
                        else
                            localTxn.Add(sub.TxnID, sub);
                    }
                }
                if (localTxn.Count > 0)
                {
                    List<FieldAppliedToTxn> values = localTxn.Values?.ToList();
                    if (values != null)
                        AppliedToTxns.AddRange(values);
                }
            }
            else
                txnAmount = priverioEntities.Sum(e => BuilderUtils.ConvertToDoubleNumber(((ReceivePaymentEntity)e).Amount));
            ReceivePaymentElem.AppliedToTxns = AppliedToTxns;
            // With no applications, auto-apply is explicitly turned off so QuickBooks does not
            // spread the payment over open invoices itself.
            if (ReceivePaymentElem.AppliedToTxns == null || ReceivePaymentElem.AppliedToTxns.Count == 0)
                ReceivePaymentElem.IsAutoApply = Constants.FALSE_LOWERCASE;
            ReceivePaymentElem.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, context.Init(entity.PaymentMethod, null, "", false));
            ReceivePaymentElem.TxnDate = entity.TxnDate;
            ReceivePaymentElem.ExchangeRate = entity.ExchangeRate;
            ReceivePaymentElem.DepositToAccount = FieldAccountBuilder.GetField(job, context.Init(entity.DepositToAccount, null, "", false));
            // Sent as the default double string form, so the trailing zeros of the input are not
            // preserved.
            ReceivePaymentElem.TotalAmount = txnAmount.ToString();
            ReceivePaymentElem.Memo = entity.Memo;
            if (entity.CreditCardEnity != null)
            {
                CreditCardEnity creditCardEntity = entity.CreditCardEnity;
                CreditCardTxnInputInfo creditCardTxnInputInfo = FieldCreditCardInfoBuilder.GetField(context, creditCardEntity.CreditCardNumber, creditCardEntity.NameOnCard, creditCardEntity.ExpirationMonth, creditCardEntity.ExpirationYear,
                    creditCardEntity.CreditCardAddress, creditCardEntity.CreditCardPostalCode);
                CreditCardTxnResultInfo creditCardTxnResultInfo = FieldCreditCardInfoBuilder.GetResultField(context, creditCardEntity.ResultCode,
      creditCardEntity.ResultMessage, creditCardEntity.CreditCardTransID, creditCardEntity.MerchantAccountNumber,creditCardEntity.PaymentStatus, creditCardEntity.TxnAuthorizationTime);
                // Credit card details are attached only when number, expiration month and year,
                // and name on card are all present and result info was built; partial card data is
                // silently left off.
                if (creditCardTxnInputInfo != null && !string.IsNullOrEmpty(creditCardTxnInputInfo.CreditCardNumber) &&
                    !string.IsNullOrEmpty(creditCardTxnInputInfo.ExpirationMonth) && !string.IsNullOrEmpty(creditCardTxnInputInfo.ExpirationYear)
                    && !string.IsNullOrEmpty(creditCardTxnInputInfo.NameOnCard)
                    && creditCardTxnResultInfo != null)
                {
                    CreditCardTxnInfo creditCardTxnInfo = new CreditCardTxnInfo();
                    creditCardTxnInfo.CreditCardTxnInputInfo = creditCardTxnInputInfo;
                    creditCardTxnInfo.CreditCardTxnResultInfo = creditCardTxnResultInfo;
                    ReceivePaymentElem.CreditCardTxnInfo = creditCardTxnInfo;
                }
            }
            // Warnings are attached to the first row before the error check, so they survive a
            // rejected row.
            if (context.Warnings?.Count > 0)
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            // All errors collected on the shared context during this build are thrown together, so
            // one failed row reports every problem at once.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("ERROR: Row [{0}] has error. Errors:{1}", entity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug("SUCCESS: Row [{0}] end of processing", entity.RowNumber);
            return ReceivePaymentElem;
        }

    }
}
