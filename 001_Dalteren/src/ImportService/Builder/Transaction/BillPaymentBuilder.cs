/*
 * Builds one bill payment from a group of imported rows that share a payment. The first row
 * supplies the header, and every row can link one bill. When the settings call for an update, an
 * existing check or credit card bill payment is looked up and deserialized, and the new data is
 * merged into it. Otherwise a fresh BillPayment is built. Each field builder reports problems into
 * one BuilderContext. Its warnings are copied onto the first row, and its errors are thrown
 * together as one ImportException at the end, so a single pass reports every problem in the group.
 */
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO.Compression;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class BillPaymentBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BillPaymentBuilder));
        /// <summary>
        /// Returns the built BillPayment, or throws ImportInterruptedException,
        /// DuplicateEntityException or ImportException. priverioEntities must hold at least one
        /// BillPaymentEntity, and index 0 is read as the header row.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any work or lookup, so a stopped job leaves no partly built entry.
            if (job.IsStopped) throw new ImportInterruptedException();
            BillPaymentEntity entity = (BillPaymentEntity)priverioEntities[0];
            // Trimmed once here so the log, the context key, the ref-number lookup and RefNumber
            // all use the same value.
            entity.Number = BuilderUtils.TrimActual(entity.Number);
            LOG.Debug("[{0}], Line[{1}], Start, RequestId[{2}]", entity.Number, entity.RowNumber, messageId);
            ImportSetting setting = job.JobContext.ImportSetting;
            BillPayment entry = null;
            // The context is keyed by the ref number, or by the row number when the row has none.
            BuilderContext ctx = new BuilderContext(!string.IsNullOrEmpty(entity.Number) ? entity.Number : entity.RowNumber)
            {
                LineNumber = entity.RowNumber
            };
            
            // Neither account given: the error is recorded but building goes on, so that later
            // field errors are reported along with it.
            if (string.IsNullOrEmpty(entity.BankAccount) && string.IsNullOrEmpty(entity.CreditCardAccount))
            {
                var error = ErrorConstants.errors[Constants.MISSING_FIELD_F];                
                ctx.CreateAndAddError(Constants.MISSING_FIELD_F, error, string.Empty);
            }

            // A check is used whenever a bank account is given, even if a credit card account is
            // also filled. Only an empty bank account picks credit card.
            string paymentMethod = string.IsNullOrEmpty(entity.BankAccount) ? Constants.CREDIT_CARD : Constants.CHECK;
            string linkName = true.Equals(Constants.CHECK.Equals(paymentMethod)) ? Constants.QB_CHK_LINK_NAME : Constants.QB_CCARD_LINK_NAME;

            // Only when CheckForUpdate returns a non-empty string is an existing payment searched
            // for.
            string thisUpdateEditSequence = CheckForUpdate(job, EntityType.BillPayment, entity);
            if (!string.IsNullOrEmpty(thisUpdateEditSequence))
            {
                bool isTxnId = setting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isRefNo = setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by entity.Id and BY_REF_NO by the ref number. Any other strategy
                // searches by transaction date and payee.
                string queryBillPaymentRq = isTxnId ? FindTxnById(linkName + Constants.QB_BILL_PAY_LINK, entity.Id) : isRefNo
                    ? FindTxnByRefNo(linkName + Constants.QB_BILL_PAY_LINK, entity.Number) : FindTxnByDateAndEntity(
                        linkName + Constants.QB_BILL_PAY_LINK, entity.TxnDate, setting.DateFormat, entity.Payee,
                        null);

                XmlReader reader = GetXMLReader(queryBillPaymentRq,
                    linkName + Constants.QB_BILL_PAY_RS, linkName + Constants.QB_BILL_PAY_RET);
                // The serializer type must match the link name used in the query. Both concrete
                // types are read through the BillPayment base.
                XmlSerializer serializer = new XmlSerializer((string.Equals(Constants.CHECK, paymentMethod))
                    ? typeof(BillPaymentCheck)
                    : typeof(BillPaymentCreditCard));
                // A null reader leaves entry null, which then takes the insert path below.
                entry = (reader == null) ? null : (BillPayment)serializer.Deserialize(reader.ReadSubtree());
                if (CheckAndAlertDuplicate(job.JobContext, entry))
                {
                    LOG.Debug("Line[{0}], Skip because of duplicate entry in QB", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }
            List<FieldAppliedToTxn> entryAppliedToTxns = null;
            // INSERT_ALWAYS ignores any payment that was found. In update mode, OVERRIDE starts
            // from an empty applied list, and any other strategy appends to the existing applied
            // transactions.
            if (InsertStrategy.INSERT_ALWAYS == job.JobContext.ImportSetting.InsertStrategy || entry == null)
            {
                LOG.Debug("Line[{0}], Insert new entity always or can not find an existing entity in QB", entity.RowNumber);
                entry = new BillPayment();
                entry.RefNumber = entity.Number;
                entryAppliedToTxns = new List<FieldAppliedToTxn>();
            }
            else
            {
                LOG.Debug("Line[{0}], [{1}]", Constants.UPDATE, entity.RowNumber);
                entryAppliedToTxns = InsertStrategy.OVERRIDE == job.JobContext.ImportSetting.InsertStrategy 
                    ? new List<FieldAppliedToTxn>() : entry.AppliedToTxns ?? new List<FieldAppliedToTxn>();
                ctx.ImportType = Constants.UPDATE;
                if (!string.IsNullOrEmpty(entity.Number))
                {
                    entry.RefNumber = entity.Number;
                }
            }
            entry.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            entry.Payee = FieldVendorBuilder.GetField(job, ctx.Init(entity.Payee, null, Constants.PAYEE_F, required: true));

            // Bills are linked only once the payee resolves to a ListID, because that ListID
            // scopes the bill lookup through LinkedTxnEntity. Without it, AppliedToTxns is left as
            // it was.
            if (entry.Payee != null && !string.IsNullOrEmpty(entry.Payee.ListID))
            {
                foreach (var entityPRIVERIO in priverioEntities)
                {
                    var entityRow = (BillPaymentEntity)entityPRIVERIO;
                    ctx = ctx.InitLinkTxn(entityRow.BillNumber, Constants.BILL_NUMBER, required: true);
                    ctx.LinkedTxnEntity = entry.Payee?.ListID;
                    LinkedTxn linkedTxn = FieldLinkedTxnBuilder.GetLinkedBill(job, ctx.InitLinkTxn(entityRow.BillNumber, Constants.BILL_NUMBER, required: true), out Bill bill);
                    if (linkedTxn != null)
                    {
                        // Finds an applied transaction for the same bill that already carries set
                        // credits. This lets several rows apply different vendor credits to one
                        // bill.
                        FieldAppliedToTxn appliedToTxn = (from x in entryAppliedToTxns where x.TxnID == linkedTxn.TxnID && x.SetCredits.Count > 0 select x).FirstOrDefault();
                        if (appliedToTxn != null)
                        {
                            string entityVendorCreditAmount = BuilderUtils.NumberTrim(entityRow.VendorCreditAmount);
                            if (!string.IsNullOrEmpty(entityRow.VendorCreditNo) && !string.IsNullOrEmpty(entityVendorCreditAmount))
                            {
                                FieldSetCredit fieldSetCredit = FieldSetCreditBuilder.GetField(entityRow.VendorCreditNo, entityVendorCreditAmount);
                                if (fieldSetCredit != null)
                                {
                                    // Merges this row into that bill: the amounts are summed and
                                    // the credit is appended. For example, 100 and 25.5 become
                                    // 125.50 with the F format under a two-decimal culture. The
                                    // continue then skips creating a second entry.
                                    float existingAmount = BuilderUtils.ConvertToNumber(appliedToTxn.Amount);
                                    float newAmount = BuilderUtils.ConvertToNumber(entityRow.Amount);
                                    appliedToTxn.Amount = (existingAmount + newAmount).ToString("F");
                                    appliedToTxn.SetCredits.Add(fieldSetCredit);
                                    continue;
                                }
                            }
                        }
                        // Reached when no mergeable entry exists or this row has no usable vendor
                        // credit, so each such row adds its own applied transaction.
                        appliedToTxn = new FieldAppliedToTxn
                        {
                            TxnID = linkedTxn.TxnID,
                            TxnDate = linkedTxn.TxnDate,
                            TxnType = EntityType.Bill.ToString(),
                            Amount = BuilderUtils.NumberTrim(entityRow.Amount),
                            DiscountAccount = FieldAccountBuilder.GetField(job, ctx.Init(entityRow.DiscountAccount,
                                Constants.ACCOUNT_NUMBER, Constants.DISCOUNT_ACCOUNT_F, required: false)),
                            DiscountAmount = BuilderUtils.NumberTrim(entityRow.DiscountAmount),
                            DiscountClass = FieldClassBuilder.GetField(job, ctx.Init(entityRow.DiscountClass))
                        };
                        string vendorCreditAmount = BuilderUtils.NumberTrim(entityRow.VendorCreditAmount);
                        if (!string.IsNullOrEmpty(entityRow.VendorCreditNo) && !string.IsNullOrEmpty(vendorCreditAmount))
                        {
                            FieldSetCredit fieldSetCredit = FieldSetCreditBuilder.GetField(entityRow.VendorCreditNo, vendorCreditAmount);
                            if (fieldSetCredit != null)
                            {
                                appliedToTxn.SetCredits.Add(fieldSetCredit);
                            }
                        }
                        
                        entryAppliedToTxns.Add(appliedToTxn);
                    }
                }

                // An empty list means no row linked a bill, and the list is then not assigned to
                // the entry.
                if (entryAppliedToTxns.Count == 0)
                {
                    ctx.CreateAndAddError(Constants.AT_LEATST_ITEM_NOT_LINKED_W, ErrorConstants.errors[Constants.AT_LEATST_ITEM_NOT_LINKED_W], Constants.BILL_NUMBER);
                }
                else
                {
                    entryAppliedToTxns.ForEach(x =>
                    {
                        // Each applied transaction whose amount and summed set credits are both
                        // zero records NO_CREDIT_POSITIVE_AMOUNT_W.
                        if (BuilderUtils.ConvertToNumber(x.Amount) == 0 && FieldSetCreditBuilder.GetSumAmount(x.SetCredits) == 0)
                        {
                            ctx.CreateAndAddError(Constants.NO_CREDIT_POSITIVE_AMOUNT_W, ErrorConstants.errors[Constants.NO_CREDIT_POSITIVE_AMOUNT_W], Constants.BALANCE_REMAINING);
                        }
                    });
                    entry.AppliedToTxns = entryAppliedToTxns;
                }
            }

            entry.PaymentMethod = paymentMethod;
            entry.APAccount = FieldAccountBuilder.GetField(job, ctx.Init(entity.APAccount));
            // With no A/P account given, the account of the bill named on the first row is used.
            // It stays null if that bill is not found.
            if (entry.APAccount == null)
            {
                LinkedTxn linkedTxn = FieldLinkedTxnBuilder.GetLinkedBill(job, ctx.InitLinkTxn(entity.BillNumber, Constants.BILL_NUMBER, required: true), out Bill bill);
                entry.APAccount = bill?.APAccount;
            }
            entry.TxnDate = entity.TxnDate;
            entry.ExchangeRate = entity.ExchangeRate;
            // Only the account that matches the payment method is marked required.
            entry.BankAccount = FieldAccountBuilder.GetField(job, ctx.Init(entity.BankAccount, Constants.BANK_ACCOUNT_NUMBER, Constants.BANK_ACCOUNT_NUMBER_F, required: paymentMethod == Constants.CHECK));
            entry.CreditCardAccount = FieldAccountBuilder.GetField(job, ctx.Init(entity.CreditCardAccount, Constants.CREDIT_CARD_NUMBER, Constants.CREDIT_CARD_NUMBER_F, required: paymentMethod == Constants.CREDIT_CARD));

            // Both accounts are unresolved without a ListID. Otherwise the operation check uses
            // the check type whenever a bank account object exists.
            if ((entry.BankAccount == null || string.IsNullOrEmpty(entry.BankAccount.ListID))
                && (entry.CreditCardAccount == null || string.IsNullOrEmpty(entry.CreditCardAccount.ListID)))
            {
                var error = ErrorConstants.errors[Constants.MISSING_FIELD_F];
                ctx.CreateAndAddError(Constants.MISSING_FIELD_F, error, string.Empty);
            } else
            {
                EntityType entityType = entry.BankAccount != null ? EntityType.BillPaymentCheck : EntityType.BillPaymentCreditCard;
                CheckOperationSupported(entityType, ctx);
            }
            entry.Memo = entity.Memo;
            // A check with no ref number and no to-be-printed value gets "0". Every other case
            // converts the row's value.
            if (string.IsNullOrEmpty(entity.Number) && entry.BankAccount != null && string.IsNullOrEmpty(entity.IsToBePrinted))
            {
                entry.IsToBePrinted = "0";
            } else
            {
                entry.IsToBePrinted = EnumConverterHelper.BooleanString(entity.IsToBePrinted);
            }
            // Warnings are attached to the row before the error check, so they survive even when
            // the row then fails.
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
